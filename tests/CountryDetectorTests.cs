using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class CountryDetectorTests : SceneTest, IDisposable {

	private readonly HttpListener server = new HttpListener();
	private readonly string address;

	/// <summary>Serves on 127.0.0.1: each path's answer is its JSON, and /slow answers after two seconds.</summary>
	public CountryDetectorTests() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		server.Prefixes.Add(address);
		server.Start();
		new Thread(serve) { IsBackground = true }.Start();
	}

	private void serve() {
		while (server.IsListening) {
			HttpListenerContext context;
			try {
				context = server.GetContext();
			} catch (Exception) {
				return;
			}
			string path = context.Request.Url.AbsolutePath;
			string json = path == "/de" ? "{\"country\":{\"code\":\"DE\"}}" : path == "/us" ? "{\"country\":{\"code\":\"US\"}}" : "{\"country\":\"DE\"}";
			if (path == "/slow") {
				Thread.Sleep(2000);
			}
			byte[] body = Encoding.UTF8.GetBytes(json);
			try {
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			} catch (Exception) {
			}
		}
	}

	public void Dispose() {
		server.Close();
	}

	private (string country, bool? gdpr) detect(string path, string testCode = "", float timeout = 0) {
		spawn<NetworkConnections>();
		string country = "none";
		bool? gdpr = null;
		CountryDetector detector = spawn<CountryDetector>(d => {
			d.detectionServiceURL = address + path;
			d.timeout = timeout;
			d.testCountryCode = testCode;
			d.countryDetectionCallback.AddListener(c => country = c);
			d.gdprDetectionCallback.AddListener(g => gdpr = g);
		});
		detector.startDetection();
		for (int n = 0; n < 500 && gdpr == null; n++) {
			Engine.runFrame();
			Thread.Sleep(10);
		}
		Assert.Equal(0, NetworkConnections.i._openConnections);
		return (country, gdpr);
	}

	[Fact]
	public void theReceivedCountryTellsWhetherConsentIsNeeded() {
		Assert.Equal(("DE", true), detect("de"));
		Assert.Equal(("US", false), detect("us"));
		Assert.Equal(("FR", true), detect("us", "FR"));
	}

	[Fact]
	public void failuresGiveNoCountryAndNoConsent() {
		Assert.Equal((null, false), detect("other"));
		Assert.Equal((null, false), detect("slow", "", 0.5f));
		bool? timedOut = null;
		IEnumerator read = JSONIO.readFromWebWithTimeoutCoroutine(address + "slow", (json, t) => timedOut = t, 0.5f, false, true, false);
		while (read.MoveNext()) {
			Thread.Sleep(10);
		}
		Assert.True(timedOut);
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal((null, false), detect("de"));
	}
}
