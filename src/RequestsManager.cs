/*
 * Keeps the list of pending social requests and serves the ones about lives, split into asks and
 * gifts. Before serving, it drops friends accepted less than REQUESTS_TIMEOUT seconds ago and
 * repeated friends. Accepting deletes the requests through SocialRequests, reloads the list,
 * records each friend in requestsCache, then either sends a life back or adds lives locally. It
 * also limits the send-lives prompt to one per SEND_LIVES_INTERVAL through KeyValue and sends turn
 * reminders to social opponents.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class RequestsManager
{
    #region 'Singleton' implements

    private static RequestsManager instance;

    #endregion

    /// <summary>
    /// Seconds, compared with TimeUtils.Now, during which an accepted friend's requests of one kind
    /// stay hidden.
    /// </summary>
    private const int REQUESTS_TIMEOUT = 300;
    private const string LIFE_OBJECT = "life";

    private const string SEND_LIVES_KEY = "last_send_life";
    private const int SEND_LIVES_INTERVAL = 129600; // 36 hours

    /// <summary>
    /// Maps "prefix_friendId" to the TimeUtils.Now value when that friend's request of that kind
    /// was accepted; it lives only in memory.
    /// </summary>
    private Dictionary<string, int> requestsCache = new Dictionary<string, int>();
    
    private List<SocialRequests.ObjectRequest> pending_requests = new List<SocialRequests.ObjectRequest>();
    /// <summary>
    /// Write-only: assigning it stores the list and fires signalOnRequestUpdated, while readers use
    /// pending_requests directly.
    /// </summary>
    private List<SocialRequests.ObjectRequest> pendingRequests
    {
        set
        {
            pending_requests = value;
            signalOnRequestUpdated.Invoke();
        }
    }
    public SignalVoid signalOnRequestUpdated = new SignalVoid();

    /// <summary>
    /// A null callback becomes a no-op so the reply handler can always call it.
    /// </summary>
    private void updateRequests(CallbackVoid callback)
    {
        if (callback == null)
            callback = delegate() { };

        SocialRequests.Instance.getPendingRequestsWithPayload(
            delegate(List<SocialRequests.ObjectRequest> list)
            {
                pendingRequests = list;
                callback();
            });
    }

    public void init()
    {
        updateRequests(null);
    }

    /// <summary>
    /// Both this and sendLives tag the request with LIFE_OBJECT, the object id that getRequests
    /// filters on.
    /// </summary>
    public void askForLives(List<string> user_ids, CallbackSuccess callback)
    {
        SocialRequests.Instance.askForObject(Translation._("I need your help. Give me a Life."), user_ids, LIFE_OBJECT, callback);
    }

    public void sendLives(List<string> user_ids, CallbackSuccess callback)
    {
        SocialRequests.Instance.sendObject(Translation._("I am giving you a Life. Play the game now!"), user_ids, LIFE_OBJECT, callback);
    }

    /// <summary>
    /// The callback runs exactly once on every path. It runs at once when the opponent has no
    /// external social id or the player is not socially logged in, and otherwise after the send
    /// finishes, whatever its outcome.
    /// </summary>
    public void sendEndTurnRequest(PlayerShort opponent, CallbackVoid callback)
    {
        string opponent_social_id = null;
        if(opponent != null && opponent.service_id != null)
        {
            opponent_social_id = opponent.service_id;
        }
        if (opponent_social_id == null)
        {
            callback();
            return;
        }

        if (!(SocialFriends.Instance.isExternalSocialId(opponent_social_id)) || !ApiAuth.Instance.isSocialLoggedIn)
        {
            callback();
            return;
        }

        string facebook_id = SocialFriend.getSocialId(opponent_social_id);

        SocialRequests.Instance.sendTurnRequest(Translation._("I am waiting for your answer! Play now!"), new List<string>() { facebook_id }, "turnr",
            delegate(bool success)
            {
                callback();
            });
    }

    /// <summary>
    /// True only when the player is socially logged in, has launched more than four times, has
    /// reached tutorial step 12, has an invitable friend, and the last sendLivesShown is more than
    /// 129600 seconds old. With nothing stored, the last time reads as 0. Example: stored 1000 and
    /// now 130601 differ by 129601, so the prompt is due.
    /// </summary>
    public bool isTimeToSendLives()
    {
        if (!ApiAuth.Instance.isSocialLoggedIn)
            return false;
        Player player = Api.Instance.currentPlayer;
        if (player.launch > 4 && player.gameTutorialStep >= GameStory.SendLives_MinGameTutorial && FriendsManager.Instance.invitableFriends.Count > 0)
        {
            int lastSend = KeyValue.readInt(SEND_LIVES_KEY, 0);
            int now = TimeUtils.Now;
            if (now - lastSend > SEND_LIVES_INTERVAL)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a new interval, during which isTimeToSendLives returns false.
    /// </summary>
    public void sendLivesShown()
    {
        KeyValue.writeInt(SEND_LIVES_KEY, TimeUtils.Now);
    }

    /// <summary>
    /// True when the friend was never accepted under this prefix or was accepted more than 300
    /// seconds ago. Example: accepted at 1000, at 1300 the difference is 300 and the request stays
    /// hidden; at 1301 it shows again.
    /// </summary>
    private bool isNotRecentlyAccepted(string prefix, string id)
    {
        string index = prefix + "_" + id;
        if (requestsCache.ContainsKey(index))
        {
            int time = requestsCache[index];
            int now = TimeUtils.Now;
            if (now - time > REQUESTS_TIMEOUT)
            {
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    private void acceptId(string prefix, string id)
    {
        string index = prefix + "_" + id;
        requestsCache[index] = TimeUtils.Now;
    }

    /// <summary>
    /// The list is reloaded whether or not the delete worked. On success every asker is marked
    /// under "ask_life" and gets a life through sendLives, whose result goes to the callback.
    /// user_ids is not deduplicated, so a friend with two asks is listed twice.
    /// </summary>
    public void askLiveAccept(List<SocialRequests.ObjectRequest> requests, CallbackSuccess callback)
    {
        List<SocialRequests.Request> rs = new List<SocialRequests.Request>();
        List<string> user_ids = new List<string>();
        foreach (SocialRequests.ObjectRequest r in requests)
        {
            rs.Add(r.request);
            user_ids.Add(r.friend.id);
        }
        SocialRequests.Instance.deleteRequests(rs, 
            delegate(bool success)
            {
                updateRequests(
                    delegate()
                    {
                        if (success)
                        {
                            foreach (SocialRequests.ObjectRequest r in requests)
                            {
                                acceptId("ask_life", r.friend.id);
                            }
                            sendLives(user_ids, callback);
                        }
                        else
                        {
                            callback(false);
                        }
                    });
            });
    }

    /// <summary>
    /// Same flow as askLiveAccept, but on success each request adds one life locally, even when two
    /// come from one friend, and the callback gets true with no outgoing request.
    /// </summary>
    public void sendLivesAccept(List<SocialRequests.ObjectRequest> requests, CallbackSuccess callback)
    {
        List<SocialRequests.Request> rs = new List<SocialRequests.Request>();
        foreach (SocialRequests.ObjectRequest r in requests)
        {
            rs.Add(r.request);
        }
        SocialRequests.Instance.deleteRequests(rs,
            delegate(bool success)
            {
                updateRequests(
                    delegate()
                    {
                        if (success)
                        {
                            foreach (SocialRequests.ObjectRequest r in requests)
                            {
                                acceptId("send_life", r.friend.id);
                                LifeManager.Instance.returnLife(); //+1 life to current manager to simulate realtime effect
                            }
                            callback(true);
                        }
                        else
                        {
                            callback(false);
                        }
                    });
            });
    }
    
    /// <summary>
    /// Keeps the first request per friend id and preserves order.
    /// </summary>
    private List<SocialRequests.ObjectRequest> getUnique(List<SocialRequests.ObjectRequest> arr)
    {
        List<SocialRequests.ObjectRequest> result = new List<SocialRequests.ObjectRequest>();
        List<string> ids = new List<string>();
        foreach (SocialRequests.ObjectRequest obj in arr)
        {
            string id = obj.friend.id;
            if(!ids.Contains(id))
            {
                ids.Add(id);
                result.Add(obj);
            }
        }
        return result;
    }

    /// <summary>
    /// Filters pending_requests by mode, the life object and the acceptance cache, then keeps one
    /// request per friend.
    /// </summary>
    private List<SocialRequests.ObjectRequest> getRequests(string object_id, SocialRequests.RequestMode type, string cache_key)
    {
        List<SocialRequests.ObjectRequest> result = new List<SocialRequests.ObjectRequest>();
        foreach (SocialRequests.ObjectRequest obj in pending_requests)
        {
            if (obj.mode == type && obj.objectId == LIFE_OBJECT && isNotRecentlyAccepted(cache_key, obj.friend.id))
            {
                result.Add(obj);
            }
        }
        return getUnique(result);
    }

    public List<SocialRequests.ObjectRequest> askForLivesRequests
    {
        get
        {
            return getRequests(LIFE_OBJECT, SocialRequests.RequestMode.Ask, "ask_life");
        }
    }

    public List<SocialRequests.ObjectRequest> sendLiveRequests
    {
        get
        {
            return getRequests(LIFE_OBJECT, SocialRequests.RequestMode.Send, "send_life");
        }
    }

    /// <summary>
    /// A friend with both an ask and a gift pending counts twice.
    /// </summary>
    public int getRequestQuantity()
    {
        return askForLivesRequests.Count + sendLiveRequests.Count;
    }

    #region 'Singleton' implements
    /// <summary>
    /// Drops the instance, so the next one starts with an empty cache and request list.
    /// </summary>
    public static void relogin()
    {
        instance = null;
    }

    public static RequestsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RequestsManager();
            }
            return instance;
        }
    }
    #endregion
}
