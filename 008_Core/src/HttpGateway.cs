using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

internal class HttpGateway : IDisposable
{
	private const int DefaultTimeout = 10;
	private readonly HttpClient client;

	private ProxyMode proxyMode;

	private bool disposed;

	private static NetworkCredential credential;

	private static readonly HttpGateway instance;

	public static NetworkCredential Credential
	{
		get
		{
			return credential;
		}
		set
		{
			credential = value;
		}
	}

	public static HttpGateway Instance => instance;

	public ProxyMode? Proxy
	{
		get
		{
			return proxyMode;
		}
		set
		{
			if (value.HasValue)
			{
				switch (value.GetValueOrDefault())
				{
				case ProxyMode.None:
					break;
				case ProxyMode.SystemProxy:
					WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
					break;
				case ProxyMode.SystemWithCredentials:
					WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
					if (Credential != null)
					{
						WebRequest.DefaultWebProxy.Credentials = Credential;
					}
					break;
				}
			}
			if (!value.HasValue)
			{
				WebRequest.DefaultWebProxy = new WebProxy
				{
					Credentials = CredentialCache.DefaultCredentials
				};
			}
			proxyMode = value.GetValueOrDefault();
		}
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && client != null)
			{
				client.Dispose();
			}
			disposed = true;
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	static HttpGateway()
	{
		if (Instance == null)
		{
			instance = new HttpGateway();
		}
	}

	private HttpGateway()
	{
		Proxy = null;
		ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
		client = new HttpClient();
		client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(StringResolver.Decode("㐙㤛㔝㼟㜡㈣㰥\u3527㌩㐫㔭㰯㐱㔳㔵㈷㘹㤻㔽㜿㤁㜃㔅㤇㌉㔋㰍㴏㔑㜓㴕\u3517㰙㔛㔝㈟㔡㈣㰥㌧㔩㜫㔭㰯㈱㈳㌵㬷㄰㠲㄰㈴㐶㐸㤺㴼㐾\u307f㐁㠃㤅㼇㐉㠋㤍㈏㤑㤓㘕㔗㰙㌛㬝㤟\u3521㈣㔥㐧㔩㘫㔭㰯㬱㌳㜵㬷㜹㔻㄰㰾㸀㬂㌄㘆\u313a㬌㄰㰾㴀㜂㨄", 61188)));
		client.DefaultRequestHeaders.ConnectionClose = false;
		client.DefaultRequestHeaders.Add(StringResolver.Decode("戠或扢昤挦㬨", 59721), StringResolver.Decode("戠或扢昤挦㬨", 59846));
	}

	~HttpGateway()
	{
		Dispose(disposing: false);
	}

	public enum ProxyMode
	{
		Default = 0,
		SystemProxy = 1,
		SystemWithCredentials = 2,
		None = 3
	}
}
