/*
 * Holds one leaderboard entry: a player name plus optional trophy, XP level and best-circus
 * counts, alongside the members IUserProfile requires.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

public class C91UserProfile  : IUserProfile 
{
	public long? trophies {set;get;}
	public long? xpLevel {set;get;}
	public long? bestCircusPoints {set;get;}
	public string id {get; set;}
	
	public Texture2D image {get;set;}

	public bool isFriend{get;set;}

	public UserState state{get;set;}

	public string userName {get;set;}




}
