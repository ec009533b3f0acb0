/*
 * Base view for level selection. It declares the interfaces a subclass may receive through one of
 * the Init overloads, and the virtual hooks for building, clearing and refreshing buttons, which
 * do nothing here. It also raises user actions to subscribers through null-checked delegates. When
 * the app resumes from pause, it calls Start again so that subclasses can re-initialise.
 */
using UnityEngine;

public class LevelSelectionView : MonoBehaviour {

	public UserCreateLevel OnUserCreateLevel;
	public UserSelectLevel OnUserSelectLevel;
	public UserEditLevel OnUserEditLevel;
	public UserDeleteLevel OnUserDeleteLevel;

	public GameObject ButtonPrefab;
	public Transform  ButtonsContainer;

	protected GameLevelsInterface gameLevelsInterface;
	protected PlayerLevelsInterface playerLevelsInterface;
	protected PvPLevelsInterface pvpLevelsInterface;

	protected bool showingLevelsOfADeveloper;
	protected string previousLetter = string.Empty;

	protected virtual void Start () {

	}

	protected virtual void OnApplicationPause(bool pauseStatus) {
		// Unity passes false when the app returns to the foreground, so Start runs again only on
		// resume, not on pause.
		if(! pauseStatus) {
			this.Start();
		}
	}
		
	public virtual void Init (PlayerLevelsInterface playerLevelsInterface) {
		
	}

	public virtual void Init (GameLevelsInterface gameLevelsInterface) {
		
	}

	public virtual void Init (PvPLevelsInterface pvpLevelsInterface) {
		
	}

	public virtual void ShowLoadingIndicator () {

	}

	protected virtual void HideLoadingIndicator () {

	}

	public virtual void Refresh () {

	}

	protected virtual void ClearButtons() {
		
	}

	protected virtual void CreateButtons() {
		
	}

	public virtual void CreateNewLevel () {
		NotifyUserCreateLevel();
	}

    protected virtual void NotifyUserCreateLevel() {
		// With no subscriber the delegate is null, and calling it would throw; the check makes the
		// notification a no-op instead.
		if(OnUserCreateLevel != null) {
			OnUserCreateLevel();
		}
	}

	/// <summary>
	/// Returns 0 by default; map views override it to report their interface's level count.
	/// </summary>
	public virtual int GetNumberOfLevels() {
		return 0;
	}

	public virtual void NotifyUserSelectedLevel(string identifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame) {
		if(OnUserSelectLevel != null) {
			OnUserSelectLevel(identifier, mode, typeOfGame);
		}
	}

	protected virtual void NotifyUserEditLevel(string identifier) {
		if(OnUserEditLevel != null) {
			OnUserEditLevel(identifier);
		}
	}

	public virtual void LoadNextLevel () {

	}

	public delegate void UserCreateLevel();
	public delegate void UserSelectLevel(string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame);
	public delegate void UserEditLevel(string levelIdentifier);
	public delegate void UserDeleteLevel(string levelIdentifier);

}
