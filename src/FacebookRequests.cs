/*
 * Sends Facebook app requests to friends and reads them back. Turn requests carry no data. Ask and
 * send requests carry an object id in a JSON payload, which is encrypted with a key derived from
 * the app id and marked with a "PL:" prefix. getPendingRequests fetches the player's pending
 * requests from the Graph API. getPendingRequestsWithPayload keeps only those whose payload
 * decrypts and parses as an ask or send, and turns them into ObjectRequest values. deleteRequests
 * removes handled requests one after another through nested callbacks, and every public method
 * reports its result through a callback rather than a return value.
 */
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookRequests : SocialRequests
{
    /// <summary>
    /// Caps the recipient list at the first 50 ids. A list of 50 or fewer is returned as the same
    /// list object, while a longer one yields a new list from GetRange.
    /// </summary>
    private List<string> prepareIds(List<string> ids)
    {
        if (ids.Count > 50) // only 50 ids max in request
            return ids.GetRange(0, 50);
        return ids;
    }
    /// <summary>
    /// Derives the payload key by hashing the app id joined with a fixed string. encodePayload and
    /// readObjectRequest both call this, so sender and receiver agree on the key only while the app
    /// id and that string are the same on both sides.
    /// </summary>
    private string getApplicationKey()
    {
        string data_key = "DATA_KEY_PLACEHOLDER";
        string app_id = FB.AppId;
        return Crypto.hash64(app_id + data_key);
    }
    /// <summary>
    /// Builds {"type": ..., "object": ...}, encrypts its text and prepends "PL:", the marker that
    /// readObjectRequest checks before it decrypts anything.
    /// </summary>
    private string encodePayload(string type, string object_id)
    {
        JSONObject obj = new JSONObject();
        obj.set("type", type);
        obj.set("object", object_id);
        return "PL:" + Crypto.encode(obj.ToString(), getApplicationKey());
    }

    /// <summary>
    /// Turn requests send empty data. Their payload therefore fails the length check in
    /// readObjectRequest and never becomes an ObjectRequest.
    /// </summary>
    public override void sendTurnRequest(string message, List<string> ids, string request_ref, CallbackSuccess callback)
    {
        FB.AppRequest(
            message: message,
            actionType: OGActionType.TURN,
            objectId: null,
            to: prepareIds(ids),
            data: string.Empty,
            title: string.Empty,
            callback: (IAppRequestResult result) =>
            {
                // Success means only that the user did not cancel the dialog.
                callback(!result.Cancelled);
            }
        );
    }
    /// <summary>
    /// The payload type "ask" makes parseDecodedData give RequestMode.Ask on the receiving side.
    /// </summary>
    public override void askForObject(string message, List<string> ids, string object_id, CallbackSuccess callback)
    {
        string data = encodePayload("ask", object_id);
        FB.AppRequest(
            message: message,
            to: prepareIds(ids),
            maxRecipients: 50,
            data: data,
            title: string.Empty,
            callback: (IAppRequestResult result) =>
            {
                callback(!result.Cancelled);
            }
        );
    }
    /// <summary>
    /// Same as askForObject but with type "send", which the receiver reads as RequestMode.Send.
    /// </summary>
    public override void sendObject(string message, List<string> ids, string object_id, CallbackSuccess callback)
    {
        string data = encodePayload("send", object_id);
        FB.AppRequest(
            message: message,
            to: prepareIds(ids),
            maxRecipients: 50,
            data: data,
            title: string.Empty,
            callback: (IAppRequestResult result) =>
            {
                callback(!result.Cancelled);
            }
        );
    }

    /// <summary>
    /// Builds a Request from one Graph API apprequest entry. The sender comes from "from", the
    /// photo URL is built from the sender id, and the raw encrypted "data" string is kept as
    /// payload for later decoding.
    /// </summary>
    private Request readFBRequest(JSONObject r)
    {
        var sender = r.getObject("from");

        var friend = new SocialFriend();
        friend.id = sender.getString("id");
        friend.name = sender.getString("name");
        friend.firstName = friend.firstNameFromName;
        friend.photo = "https://graph.facebook.com/" + friend.id + "/picture?type=large&width=150&height=150";

        var result = new SocialRequests.Request()
        {
            friend = friend,
            id = r.getString("id"),
            payload = r.getString("data")
        };
        return result;
    }
    public override void getPendingRequests(SocialRequests.CallbackRequests callback)
    {
        // Without a login the callback gets an empty list at once, so callers need not check the
        // login state first.
        if (!FB.IsLoggedIn)
        {
            callback(new List<SocialRequests.Request>());
            return;
        }
        FB.API(
            query: "/me/apprequests",
            method: HttpMethod.GET,
            callback: (IGraphResult result) =>
            {
                List<Request> requests = new List<Request>();

                // On a Graph error the callback still runs, with an empty list.
                if (result.Error == null || result.Error.Length == 0)
                {
                    JSONObject response = new JSONObject(result.ResultDictionary);
                    var data = response.getArray("data");
                    if (data != null)
                    {
                        for (var i = 0; i < data.Count; i++)
                        {
                            var r_dict = data.getObject(i);
                            var r = readFBRequest(r_dict);
                            if (r != null) requests.Add(r);
                        }
                    }
                }

                callback(requests);
            },
            formData: new Dictionary<string, string>() { { "limit", "50" } }
        );
    }

    /// <summary>
    /// Accepts only the types "ask" or "send" with an object id present, and returns null for
    /// anything else. The mode starts as Ask and switches to Send only for "send".
    /// </summary>
    private ObjectRequest parseDecodedData(Request request, string decoded_data)
    {
        JSONObject obj = new JSONObject(decoded_data);
        string type = obj.getString("type");
        string object_id = obj.getString("object");

        if (type != null && object_id != null && (type == "ask" || type == "send"))
        {
            var object_request = new ObjectRequest();
            object_request.request = request;
            object_request.objectId = object_id;
            object_request.mode = RequestMode.Ask;
            if (type == "send")
                object_request.mode = RequestMode.Send;
            return object_request;
        }
        return null;
    }
    private ObjectRequest readObjectRequest(Request request)
    {
        // Payloads of five characters or fewer are dropped before decoding, which covers empty
        // turn-request data. For example, "PL:abc" has six characters and passes, and then "abc"
        // is decrypted.
        if (request == null || request.payload == null || request.payload.Length <= 5)
            return null;
        string src = request.payload;
        if (src == null || src.Length < 5)
            return null;
        string prefix = src.Substring(0, 3);
        if (prefix != "PL:")
            return null;
        string cipher_text = src.Substring(3);
        string decoded_data = Crypto.decode(cipher_text, getApplicationKey());

        // A payload that does not decode is dropped.
        if (decoded_data == null)
            return null;

        return parseDecodedData(request, decoded_data);
    }
    /// <summary>
    /// Runs getPendingRequests, then keeps in order only the requests that decode to ask or send
    /// objects.
    /// </summary>
    public override void getPendingRequestsWithPayload(CallbackObjectRequests callback)
    {
        getPendingRequests((List<Request> requests) =>
        {
            List<ObjectRequest> results = new List<ObjectRequest>();
            foreach (var req in requests)
            {
                var object_request = readObjectRequest(req);
                if (object_request != null) results.Add(object_request);
            }
            callback(results);
        });
    }

    /// <summary>
    /// Deletes one request by its Graph id. Not being logged in counts as failure, and no call is
    /// made.
    /// </summary>
    void deleteRequest(Request request, CallbackSuccess callback)
    {
        if (!FB.IsLoggedIn)
        {
            callback(false);
            return;
        }
        FB.API(
            query: "/" + request.id,
            method: HttpMethod.DELETE,
            callback: (IGraphResult result) =>
            {
                if (result.Error == null || result.Error.Length == 0)
                    callback(true);
                else
                    callback(false);
            },
            formData: null
        );
    }

    /// <summary>
    /// Deletes the head first and then recurses on a new sublist from GetRange, so each deletion
    /// starts only after the previous callback, and the caller's list is not modified.
    /// </summary>
    public override void deleteRequests(List<Request> requests, CallbackSuccess callback)
    {
        if (requests.Count == 0)
        {
            callback(true);
            return;
        }

        var r = requests[0];
        requests = requests.GetRange(1, requests.Count - 1);

        deleteRequest(r, (bool one_success) =>
        {
            // Traced through, the reported result equals the success of the last deletion alone.
            // For [a, b, c] with a and b failing and c succeeding: c's step reports true; b's step
            // sees one_success false, other_success true and is_last false, so it reports true;
            // a's step does the same. If c fails, every level reports false.
            bool is_last = requests.Count == 0;
            deleteRequests(requests, (bool other_success) =>
            {
                if (one_success && other_success)
                    callback(true);
                else
                {
                    if (other_success && !is_last)
                        callback(true);
                    else
                        callback(false);
                }
            });
        });
    }
}
