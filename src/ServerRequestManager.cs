using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// Sends a command and its data to a game server over HTTP ("<server>/<command>") and calls back on
/// a later frame, on the game's thread, with the result code: SUCCESS for a 2xx answer, else the
/// HTTP status, or -1 when the server could not be reached.
/// </summary>
public class ServerRequestManager : Singleton<ServerRequestManager>
{
	public const int SUCCESS = 0;

	public delegate void RequestCallback(int i_ResultCode, Dictionary<string, object> i_RequestData);

	/// <summary>
	/// Requests sent whose answer has not been delivered yet.
	/// </summary>
	public int RequestsInFlight { get; private set; }

	private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}

	/// <param name="i_Https">https rather than plain http.</param>
	/// <param name="i_Post">The data as a POST form body rather than the URL's query.</param>
	/// <param name="i_CallbackOnFailure">Call back on failure too, not only on success.</param>
	public void SendRequest(string i_Request, Dictionary<string, object> i_Data, string i_Server, RequestCallback i_Callback, bool i_Https, bool i_Post, bool i_CallbackOnFailure)
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		foreach (KeyValuePair<string, object> pair in i_Data)
		{
			fields.Add(new KeyValuePair<string, string>(pair.Key, Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}
		FormUrlEncodedContent form = new FormUrlEncodedContent(fields);
		string url = (i_Https ? "https://" : "http://") + i_Server + "/" + i_Request;
		Task<HttpResponseMessage> task = i_Post
			? s_Client.PostAsync(url, form)
			: s_Client.GetAsync(url + "?" + form.ReadAsStringAsync().Result);
		RequestsInFlight++;
		StartCoroutine(WaitAnswer(task, i_Data, i_Callback, i_CallbackOnFailure));
	}

	private IEnumerator WaitAnswer(Task<HttpResponseMessage> i_Task, Dictionary<string, object> i_Data, RequestCallback i_Callback, bool i_CallbackOnFailure)
	{
		while (!i_Task.IsCompleted)
		{
			yield return null;
		}
		RequestsInFlight--;
		int code = -1;
		if (i_Task.Status == TaskStatus.RanToCompletion)
		{
			code = i_Task.Result.IsSuccessStatusCode ? SUCCESS : (int)i_Task.Result.StatusCode;
			i_Task.Result.Dispose();
		}
		if (i_Callback != null && (code == SUCCESS || i_CallbackOnFailure))
		{
			i_Callback(code, i_Data);
		}
	}
}
