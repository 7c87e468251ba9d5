using UnityEngine;

public interface ILgLandevoPublisherApi
{
	void Init(LgLandevoPublisherManagerParams initParams);
	bool IsBusy();
	bool IsAvailable();
	/// <summary>
	/// The balance arrives through ILgLandevoPublisherListener.CurrentBalance.
	/// </summary>
	void BalanceQuery(); //request balance from server, must register to ILgLandevoPublisherListener before call this function
	void ShowOfferWall(); 
	void ShowFeaturedOffer();
    void SolicitAppUpdate();
}
