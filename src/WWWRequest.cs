/*
 * Base for web requests built on Request<T>: subclasses supply the WWW to send and a parser.
 * DoHandle waits for the download, logs the body or the error together with the URL, and stores
 * the parsed result.
 */
using UnityEngine;
using System.Collections;

public abstract class WWWRequest<T> : Request<T> {
	private WWW request;
	protected abstract WWW CreateRequest();
	protected abstract T ParseResponse (string message);

	public string response {
		get;
		private set;
	}

	protected sealed override IEnumerator DoHandle() {
		response = string.Empty;
		request = CreateRequest();
		yield return request;
		// On error the parser still runs, but with the empty string set above, so ParseResponse
		// has to handle empty input.
		if(string.IsNullOrEmpty(request.error)) {
			response = request.text;
			Log (response);
		}
		else {
			Log (request.error);
		}
		result = ParseResponse(response);
	}

	private void Log(string text) {
		Debug.Log(string.Format("[WWW] {0}:\n{1}", request.url, text));
	}
}
