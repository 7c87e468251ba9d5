/*
 * Settings passed to Init. apiToUse defaults to Google and skusToInitWith to an empty array.
 */
using UnityEngine;


public class LgPurchaseManagerParams
{
	public	string						googleAndroidPublicKey;
	public	string						serviceId;
	public	string						appSecret;
	public	AndroidPurchasingType		apiToUse				= AndroidPurchasingType.Google;
	public	string[]					skusToInitWith			= new string[0];
}
