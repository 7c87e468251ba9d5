using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches the player's Facebook friends into BaDataFriends, one record per friend id.
/// FinishedFriendsRequest turns true when the fetch is over, with or without friends.
/// </summary>
public class BaFriendsFsm : EvbeNia.FsmManagement.LgFsm {

    public static bool FinishedFriendsRequest = false;

    // States
    private GetFriendsState getFriendsState;

    public BaFriendsFsm(string name)
        : base(name) {
        getFriendsState = new GetFriendsState(this);
    }

    /// <summary>
    /// The flag is cleared here rather than on entry, so a result left from an earlier fetch is
    /// not read before this one has begun.
    /// </summary>
    public override void Start() {
        FinishedFriendsRequest = false;
        base.Start();
        SwapState(getFriendsState);
    }

    public class GetFriendsState : EvbeNia.FsmManagement.LgFsmState
    {
        protected BaFriendsFsm mainFsm;
        public GetFriendsState(EvbeNia.FsmManagement.LgFsm parent) : base(parent) { mainFsm = (BaFriendsFsm)parent; }

        /// <summary>
        /// Waits while the Facebook api is busy. Each friend comes as a table holding its "name";
        /// an api that is not available ends the fetch with no friends.
        /// </summary>
        public override void DoUpdate()
        {
            if (!LgSocialNetworking.GetApi().IsBusy())
            {
                if (LgSocialNetworking.GetApi().IsAvailable())
                {
                    foreach (KeyValuePair<string, object> friend in LgSocialNetworking.GetApi().GetFriends())
                    {
                        BaDataFriends.Start(friend.Key);
                        BaDataFriends.FaceBookName = ((IDictionary)friend.Value)["name"].ToString();
                        BaDataFriends.Stop();
                    }
                }

                FinishedFriendsRequest = true;
                mainFsm.SwapState(null);
            }
        }

        public override void EnterState()
        {
            EvbeNia.LgBaseClass.DebugLog("In GetFriendsState");
        }

        public override void ExitState()
        {
        }
    }
}
