/*
 * Delegates for sending a button's click and for asking whether that button is held down.
 */
namespace EvbeNia.UI {
	public delegate void DispatchClickHandler(LgInputButtonInfo thisBtn);
	public delegate bool GetButtonIsDown(LgInputButtonInfo thisBtn);
}
