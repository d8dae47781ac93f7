// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the results its calls hand back. A stand-in, not the SDK.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult {
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult {
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult {
		AccessToken AccessToken { get; }
	}

	public interface IAppRequestResult : IResult {
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	/// <summary>
	/// Holds only the token text, user id and permissions; the SDK's AccessToken also carries times
	/// such as ExpirationTime, which this stub lacks.
	/// </summary>
	public class AccessToken {
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		public AccessToken(string tokenString, string userId, IEnumerable<string> permissions) {
			TokenString = tokenString;
			UserId = userId;
			Permissions = permissions;
		}
	}

	// one result type answers every call; RawResult is the JSON text of ResultDictionary
	class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult {
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public Texture2D Texture { get; set; }
		public AccessToken AccessToken { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }

		public FacebookResult(Dictionary<string, object> result, string error = null, bool cancelled = false) {
			if (result == null) result = new Dictionary<string, object>();
			if (error != null) result["error"] = error;
			if (cancelled) result["cancelled"] = true;
			Error = error;
			Cancelled = cancelled;
			ResultDictionary = result;
			RawResult = JsonSerializer.Serialize(result);
		}
	}
}
