/*
 * Contract for a Facebook service: Init with an app id, log in, post messages, then read the user
 * id, user name, access token and friends.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILgFacebookApi
{
	bool IsBusy();
	bool IsAvailable();
	string GetStaticAccessToken();
	
	void Init(string appId);
	void Login();
	/// <summary>
	/// Login overload that passes explicit permission names.
	/// </summary>
	void Login(string[] permissions);
	void ShowPostMessageDialogue();
    void ShowPostMessageDialogueWithOptions(string link, string linkName, string linkToImage, string caption);

    ///////////////////////////////////////////////////////////////////////////////////////////
    //Getters
    string GetUserId();
    string GetUserName();
    /// <summary>
    /// Friends come back as a string-to-object map, so callers must cast the values.
    /// </summary>
    Dictionary<string, object> GetFriends();
}
