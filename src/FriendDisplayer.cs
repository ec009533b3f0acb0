/*
 * Holds references to two UI labels, one for a name and one for a score.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class FriendDisplayer : MonoBehaviour
{
	public UILabel name;
	public UILabel score;
}
