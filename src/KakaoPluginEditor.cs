/*
 * Simulates plugin responses in the editor. request logs the parameter string, switches on its
 * action, and immediately calls the matching callback on the shared KakaoResponseHandler.self.
 * Login, Logout and Unregister also rewrite the token cache through KakaoNativeExtension before
 * firing tokens. Many actions produce no callback.
 */
using UnityEngine;

public class KakaoPluginEditor :  KakaoPluginBase
{
	public KakaoPluginEditor()
	{
	}

	public override void request (KakaoParamBase p)
	{
		Debug.Log ( p.getParamString () );
		KakaoAction action = p.getAction ();
		switch (action) {
			case KakaoAction.Init: 
				// Each callback is null-checked, so an action whose handler is unassigned does
				// nothing.
				if( KakaoResponseHandler.self.initComplete != null )
					KakaoResponseHandler.self.initComplete();
				break;
			case KakaoAction.Authorized: 
				if( KakaoResponseHandler.self.authorized != null )
					KakaoResponseHandler.self.authorized( KakaoNativeExtension.hasValidTokenCache() );
				break;
			case KakaoAction.Login:
				// The cache update and loginComplete both sit inside this check, so nothing
				// happens when tokens is unset, even if loginComplete is set.
				if( KakaoResponseHandler.self.tokens != null ){
					KakaoNativeExtension.updateTokenCache( "test_access_token", "test_refresh_token" );
					KakaoResponseHandler.self.tokens();
					if( KakaoResponseHandler.self.loginComplete != null )
						KakaoResponseHandler.self.loginComplete();
				}
				break;
			case KakaoAction.LocalUser:
				if( KakaoResponseHandler.self.localUserComplete != null )
					KakaoResponseHandler.self.localUserComplete();
				break;
			case KakaoAction.Friends:
				if( KakaoResponseHandler.self.friendsComplete != null )
					KakaoResponseHandler.self.friendsComplete();
				break;
			case KakaoAction.SendLinkMessage: 
				break;
			case KakaoAction.PostToKakaoStory: 
				if( KakaoResponseHandler.self.postStoryComplete != null )
					KakaoResponseHandler.self.postStoryComplete();
				break;
			case KakaoAction.Logout:
				if( KakaoResponseHandler.self.tokens != null ){
					// Clears both tokens in the same guarded order as Login: cache first, then
					// tokens, then the completion callback.
					KakaoNativeExtension.updateTokenCache( null, null );
					KakaoResponseHandler.self.tokens();
					if( KakaoResponseHandler.self.logoutComplete != null )
						KakaoResponseHandler.self.logoutComplete();
				}
				break;
			case KakaoAction.Unregister:
				if( KakaoResponseHandler.self.tokens != null ){
					KakaoNativeExtension.updateTokenCache( null, null );
					KakaoResponseHandler.self.tokens();
					if( KakaoResponseHandler.self.unregisterComplete != null )
						KakaoResponseHandler.self.unregisterComplete();
				}
				break;
			case KakaoAction.ShowAlertMessage: 
				Debug.Log ( "KakaoAction.ShowAlertMessage" );
				break;
			case KakaoAction.LoadGameInfo: 
				// These actions only break, so callers waiting for a response get none.
				break;
			case KakaoAction.LoadGameUserInfo: 
				break;
			case KakaoAction.UpdateUser: 
				break;
			case KakaoAction.UseHeart: 
				break;
			case KakaoAction.UpdateResult: 
				break;
			case KakaoAction.UpdateMultipleResults: 
				break;
			case KakaoAction.LoadLeaderboard: 
				break;
			case KakaoAction.BlockMessage: 
				break;
			case KakaoAction.LoadGameFriends: 
				break;
			case KakaoAction.LoadGameMessages: 
				break;
			case KakaoAction.AcceptGameMessage: 
				break;
			case KakaoAction.AcceptAllGameMessages: 
				break;
			case KakaoAction.DeleteUser: 
				break;
			default :
				break;
		}
	}
}
