/*
 * Tests MainPage against a loopback HTTP service that the static constructor starts once and
 * publishes through OTC_URL. Each request is counted and answered with whatever status and body
 * the static fields hold at that moment. Tests set those fields, build a page and poll its lbl_OTC
 * label. A recording dialog double keeps every progress dialog's title, percentages and closing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xunit;

namespace ValraRix.Tests
{
	// Las pruebas corren en orden, una a la vez: comparten el servicio de la prueba en 127.0.0.1, al que apunta OTC_URL.
	public class MainPageTests
	{
		static volatile int estado = 200;
		static volatile string cuerpo = "";
		static int peticiones;
		static readonly Dialogos dialogos = new Dialogos();

		static MainPageTests()
		{
			// Port 0 lets the system pick a free port; the listener is stopped at once so
			// HttpListener can bind that port.
			var tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/api/otc";
			tcp.Stop();
			Environment.SetEnvironmentVariable("OTC_URL", url);
			var servicio = new HttpListener();
			servicio.Prefixes.Add(url + "/");
			servicio.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					HttpListenerContext contexto = await servicio.GetContextAsync();
					Interlocked.Increment(ref peticiones);
					contexto.Response.StatusCode = estado;
					byte[] datos = Encoding.UTF8.GetBytes(cuerpo);
					contexto.Response.OutputStream.Write(datos, 0, datos.Length);
					contexto.Response.Close();
				}
			});
			// Platform services and the dialog double are in place before any test builds a page;
			// the stub Init ignores the null arguments.
			Forms.Init(null, null);
			UserDialogs.Instance = dialogos;
		}

		static MainPage NuevaPagina() => (MainPage)new App().MainPage;

		static string Codigo(Page page) => page.FindByName<Label>("lbl_OTC").Text;

		/// <summary>
		/// Polls up to 200 times at 50 ms, about 10 seconds, then asserts once more so a timeout
		/// fails.
		/// </summary>
		static void Esperar(Func<bool> condicion)
		{
			for (int i = 0; i < 200 && !condicion(); i++)
				Thread.Sleep(50);
			Assert.True(condicion());
		}

		[Fact]
		public void ElDispositivoAbreMainPageConElCodigoDelServicio()
		{
			estado = 200;
			cuerpo = "{\"codigo_otc\":\"482913\"}";
			// Starts the device through its MainLauncher activity, so Application.Current is the
			// App that activity loaded.
			AndroidDevice.Device.Start();
			Page page = Application.Current.MainPage;
			Assert.IsType<MainPage>(page);
			Esperar(() => Codigo(page) == "482913");
		}

		[Fact]
		public void SinRespuestaDelServicioTrasCuatroIntentosMuestraErrorDeConexion()
		{
			estado = 500;
			int antes = peticiones;
			MainPage page = NuevaPagina();
			Esperar(() => Codigo(page) == "Connection error!");
			Assert.Equal(4, peticiones - antes);
		}

		[Fact]
		public async Task UnCodigoNuevoAbreElDialogoDeCargaYElMismoNo()
		{
			estado = 200;
			cuerpo = "{\"codigo_otc\":\"111111\"}";
			// Needed because starting the device calls UserDialogs.Init, which replaces the
			// instance with the console dialogs.
			UserDialogs.Instance = dialogos;
			MainPage page = NuevaPagina();
			Esperar(() => Codigo(page) == "111111");

			cuerpo = "{\"codigo_otc\":\"222222\"}";
			int antes = dialogos.Abiertos.Count;
			await page.RecuperaOTCAsync();
			Assert.Equal("222222", Codigo(page));
			Assert.Equal("Obteniendo código...", page.Title);
			Assert.Contains(dialogos.Abiertos.Skip(antes), d => d.Titulo == "Obteniendo código..." && d.Avance.SequenceEqual(new[] { 50, 100 }) && d.Cerrado);

			// The second fetch still returns 222222, so no new dialog may open.
			antes = dialogos.Abiertos.Count;
			await page.RecuperaOTCAsync();
			Assert.Equal(antes, dialogos.Abiertos.Count);
		}

		// Sin red (unshare -n) y con el reloj fijado en 2026-02-13 20:07 UTC, 15:07 en America/Guayaquil, el dispositivo muestra el código local.
		[Fact]
		public void SinRedElDispositivoMuestraElCodigoLocal()
		{
			var inicio = new ProcessStartInfo("unshare", "-n faketime -f \"2026-02-13 20:07:00\" dotnet AndroidDevice.dll")
			{
				RedirectStandardOutput = true,
				WorkingDirectory = AppContext.BaseDirectory
			};
			// TZ is UTC, so the faked wall clock reads 20:07 UTC; monotonic time stays real so
			// waits and timers still advance.
			inicio.Environment["TZ"] = "UTC";
			inicio.Environment["FAKETIME_DONT_FAKE_MONOTONIC"] = "1";
			var pantalla = new StringBuilder();
			using (Process dispositivo = Process.Start(inicio))
			{
				dispositivo.OutputDataReceived += (s, e) => { lock (pantalla) pantalla.AppendLine(e.Data); };
				dispositivo.BeginOutputReadLine();
				try
				{
					Esperar(() => { lock (pantalla) return pantalla.ToString().Contains("\n621685\n"); });
				}
				finally
				{
					// Kill(true) ends the whole process tree, since the device's Looper never
					// returns.
					dispositivo.Kill(true);
				}
			}
		}

		class Dialogos : IUserDialogs
		{
			public readonly List<Dialogo> Abiertos = new List<Dialogo>();

			public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
			{
				var dialogo = new Dialogo { Titulo = title };
				lock (Abiertos)
					Abiertos.Add(dialogo);
				return dialogo;
			}
		}

		class Dialogo : IProgressDialog
		{
			public string Titulo;
			public readonly List<int> Avance = new List<int>();
			public bool Cerrado;

			/// <summary>
			/// Every set value is kept in order, so the test can check exactly 50 then 100.
			/// </summary>
			public int PercentComplete
			{
				get { return Avance.LastOrDefault(); }
				set { Avance.Add(value); }
			}

			public void Dispose() => Cerrado = true;
		}
	}
}
