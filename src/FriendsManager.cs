/*
 * Holds the player's friends for social features. A cache keyed by service id links server player
 * records to social-network friends, so each game friend can carry its social account. Loading
 * uses two tasks. One pulls social and invitable friends from the SDK in parallel, reporting 50
 * percent per half. The other sends the social friends' ids to the game server and stores the
 * returned players, enriched from the cache. The send-lives and ask-lives lists combine game
 * friends that have a social account with invitable friends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsManager {
    private static FriendsManager instance;

    public static FriendsManager Instance {
        get {
            if (instance == null) {
                instance = new FriendsManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// A null value marks a service id that lacked the right social prefix, so it is not checked
    /// again.
    /// </summary>
    private Dictionary<string, SocialFriend> _social_friends = new Dictionary<string, SocialFriend>();

    private List<PlayerShort> _game_friends;
    public List<PlayerShort> gameFriends {
        get {
            return _game_friends;
        }
    }

    public List<SocialFriend> invitableFriends {
        get {
            return SocialFriends.Instance.invitableFriends;
        }
    }

    /// <summary>
    /// Only fills players that have a service id but no social account yet. A cached id reuses its
    /// entry, a prefixed id builds a new friend from the player's own name and photo, and anything
    /// else caches null.
    /// </summary>
    public void appendSocialFriendToPlayer(PlayerShort player) {
        if (player.socialAccount == null && player.service_id != null) {
            string key = player.service_id;
            if (_social_friends.ContainsKey(key)) {
                player.socialAccount = _social_friends[key];
            } else if (SocialFriend.hasRightSocialPrefix(key)) {
                SocialFriend social_friend = new SocialFriend ();
                social_friend.id = SocialFriend.getSocialId (key);
                social_friend.name = player.name;
                social_friend.firstName = player.name;
                social_friend.photo = player.photo;

                _social_friends [key] = social_friend;
                player.socialAccount = social_friend;
            } else {
                _social_friends [key] = null;
            }
        }
    }

    /// <summary>
    /// Seeds the cache with the SDK's game friends under their external ids first, so matching
    /// server players pick up those entries rather than built ones.
    /// </summary>
    private void loadGameFriends(CallbackVoid callback) {
        List<SocialFriend> social_friends = SocialFriends.Instance.gameFriends;
        List<string> social_ids = new List<string>();
        
        foreach (SocialFriend f in social_friends) {
            string service_id = f.externalId;
            social_ids.Add(service_id);
            _social_friends[service_id] = f;
        }

        ApiFriends.Instance.getFriendsInfoByServiceIds(social_ids, (success, players) => {
            foreach (PlayerShort p in players) {
                appendSocialFriendToPlayer(p);
            }

            // gameFriends stays null until this callback has run.
            _game_friends = players;

            callback();
        }); 
    }

    /// <summary>
    /// prepare must run before start. It either begins the two SDK loads or, when the player is not
    /// socially logged in, marks the task finished at once.
    /// </summary>
    private class LoadVendorFriends : LoadingTask {
        bool _finished = false;
        CallbackPercents _percents = null;
        bool _social_friends_ready = false;
        bool _invitable_friends_ready = false;

        public void prepare() {            
            if (ApiAuth.Instance.isSocialLoggedIn)
            {
                startVendorFriendsLoading();
            }
            else
            {
                _finished = true;
            }
        }		

        private void startVendorFriendsLoading()
        {
            getSocialFriends(() => {
                _social_friends_ready = true;
                updateTaskStatus();
            });
            getInvitableFriends(() => {
                _invitable_friends_ready = true;
                updateTaskStatus();
            });
        }

        /// <summary>
        /// Any outcome, success or not, marks this half ready.
        /// </summary>
        private void getSocialFriends(CallbackVoid callback) {
            SocialFriends.Instance.initFriends(
                (success) => {
                    callback();
                }
            );
        }

        private void getInvitableFriends(CallbackVoid callback) {
            SocialFriends.Instance.initInvitableFriends(
                (success) => {
                    callback();
                }
            );
        }

        /// <summary>
        /// Each ready half adds 50 percent, and the task finishes only when both are ready.
        /// </summary>
        private void updateTaskStatus() {
            int percents = 0;
            if (_social_friends_ready) {
                percents += 50;
            }
            if (_invitable_friends_ready) {
                percents += 50;
            }

            if (_percents != null) {
                _percents(percents);
            }

            if (_social_friends_ready && _invitable_friends_ready) {
                _finished = true;
            }
        }

        /// <summary>
        /// Polls every 0.1 seconds because the SDK callbacks set the flags asynchronously.
        /// </summary>
        private IEnumerator waitUntilFinish(CallbackVoid callback) {
            while (!_finished) {
                yield return new WaitForSeconds(0.1f);
            }

            callback();
        }

        /// <summary>
        /// Reports current progress first, so a task already finished in prepare calls back right
        /// away without starting a coroutine.
        /// </summary>
        public void start(CallbackPercents percents, CallbackVoid callback) {
            _percents = percents;
            updateTaskStatus();

            if (_finished) {
                callback();
                return;
            }

            EachSecond.startCoroutine(waitUntilFinish(callback));
        }
    }
    	
    public LoadingTask getLoadingVendorFriendsTask() {
        return new LoadVendorFriends ();
    }
    	
    public LoadingTask getLoadingGameFriendsTask() {
        return LoadingTaskSimple.create (loadGameFriends);
    }

    /// <summary>
    /// Returns the same list as sendLivesFriend, rebuilt on each read.
    /// </summary>
    public List<SocialFriend> askLivesFriends {
        get {
            return sendLivesFriend;
        }
    }

    /// <summary>
    /// Built fresh on each read and needs game friends loaded, since gameFriends is enumerated
    /// directly.
    /// </summary>
    public List<SocialFriend> sendLivesFriend {
        get {
            List<SocialFriend> total = new List<SocialFriend>();
            
            List<PlayerShort> players = gameFriends;
            foreach (PlayerShort p in players) {
                if (p.socialAccount != null) {
                    total.Add(p.socialAccount);
                }
            }
            
            total.AddRange(invitableFriends);
        
            return total;
        }
    }

    /// <summary>
    /// Linear search by player id; returns null when no game friend matches.
    /// </summary>
    public PlayerShort getFriendById(string id) {
        foreach (PlayerShort p in gameFriends)
        {
            if (p.playerId == id)
            {
                return p;
            }
        }

        return null;
    }

    public static void relogin() {
        instance = null;
    }

}
