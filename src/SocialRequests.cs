/*
 * Base service for requests between friends: turn requests, asking for or sending an object, and
 * reading or deleting pending requests. Each base method reports failure or an empty list at once
 * until a provider overrides it. ObjectRequest wraps a Request with an object id and whether the
 * object was sent or asked for.
 */
using System.Collections.Generic;

public class SocialRequests {
	public static SocialRequests Instance = null;

	public class Request {
		public string id;
		public SocialFriend friend;
		public string payload;
	}

	public enum RequestMode {
		Send,
		Ask
	}

	public class ObjectRequest {
		public Request request;
		public string objectId;
		public RequestMode mode;

		/// <summary>
		/// Both properties forward to the wrapped request, which must be set.
		/// </summary>
		public string id {
			get {
				return request.id;
			}
		}

		public SocialFriend friend {
			get {
				return request.friend;
			}
		}
	}

	public virtual void sendTurnRequest(string message, List<string> ids, string request_ref, CallbackSuccess callback) {
		callback(false);
	}

	public virtual void askForObject(string message, List<string> ids, string object_id, CallbackSuccess callback) {
		callback(false);
	}

	public virtual void sendObject(string message, List<string> ids, string object_id, CallbackSuccess callback) {
		callback(false);
	}

	/// <summary>
	/// Returns an empty list rather than null, so callers can iterate without a check.
	/// </summary>
	public virtual void getPendingRequestsWithPayload(CallbackObjectRequests callback) {
		callback(new List<ObjectRequest>());
	}

	public virtual void getPendingRequests(CallbackRequests callback) {
		callback(new List<Request>());
	}

	public virtual void deleteRequests(List<Request> requests, CallbackSuccess callback) {
		callback(false);
	}

	public delegate void CallbackObjectRequests(List<ObjectRequest> requests);
	public delegate void CallbackRequests(List<Request> requests);
}
