/*
 * Callbacks reporting the outcome of a post and of a login.
 */
using UnityEngine;

public interface ILgFacebookListener
{
	void PostSuccess();
	void PostFailed();
    void LoginSuccess();
    void LoginFailed();
}
