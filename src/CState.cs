/// <summary>
/// The game's state: which part of the game runs, and the patch scene's state machine (the state
/// now, the state next and the time the next one is due).
/// </summary>
public class CState
{
	public enum GAME_STATE
	{
		GAME_STATE_PATCH,
	}

	// In the order the patch scene goes through them.
	public enum E_PATCH_STATE
	{
		splashLogo,
		kakaoLogo,
		companyLogo,
		termsCheck,
		versionCheck,
		fileCheck,
		kakao,
		patchingOver,
		max,
	}

	public GAME_STATE GameState;

	public E_PATCH_STATE PatchState = E_PATCH_STATE.splashLogo;
	public E_PATCH_STATE PatchState_Next = E_PATCH_STATE.splashLogo;
	public float PatchState_Time = 0.0f;

	public E_PATCH_STATE _nextState { get { return PatchState_Next; } set { PatchState_Next = value; } }
	// The state to go on with once an in-game scene hands back.
	public E_PATCH_STATE _dummyState = E_PATCH_STATE.splashLogo;
	public float m_fDowntime = 0.0f;
}
