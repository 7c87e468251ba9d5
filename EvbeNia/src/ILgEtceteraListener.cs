/*
 * Callbacks for returning from a web page, the rating prompt, the mail composer or the SMS
 * composer.
 */
using UnityEngine;

public interface ILgEtceteraListener
{
	void ReturnedFromWeb();
	void RatingComplete();
	void MailComposerComplete();
	void SMSComposerComplete();
}
