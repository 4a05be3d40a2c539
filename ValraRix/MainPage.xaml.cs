using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValraRix
{
    public partial class MainPage : ContentPage
    {
		#region
		//Declaración de variables y métodos 
		
		//13feb2020
		//Constante para llamar al servicio rest
		static readonly string URL = Environment.GetEnvironmentVariable("OTC_URL") ?? "http://192.168.10.209:5001/api/otc";

		private string myStringOTC;
        public string MyStringOTC
        {
            get
            {
                return myStringOTC;

            }
            set
            {
                myStringOTC = value;
                OnPropertyChanged(propertyName: "MyStringOTC");
            }
        }

        private string myStringFecha;
        int intContador; // Bandera para mostrar el diálogo de carga
        public string MyStringFecha
        {
            get
            {
                return myStringFecha;

            }
            set
            {
                myStringFecha = value;
                OnPropertyChanged(propertyName: "MyStringFecha");
            }
        }
		#endregion 
        public MainPage()
        {
            InitializeComponent();

            BindingContext = this;
            //19Nov2019
            //---------------------------------

            DateTime mytimenow = DateTime.Now;
            mytimenow = TimeZoneInfo.ConvertTimeToUtc(mytimenow);
            mytimenow = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(mytimenow, "America/Guayaquil");
            MyStringFecha = mytimenow.ToString("u");
            RecuperaOTCAsync();
            ///---------------------------------

            //02/10/19 --> Timer para que el código OTC se refresque automáticamente
            intContador = 0; // Bandera
            System.Timers.Timer timer = new System.Timers.Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
            timer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                Device.BeginInvokeOnMainThread(() => RecuperaOTCAsync());
            };
            timer.Start();
            ///---------------------------------
        }
		#region 
		// Toma desición sobre el lugar en el que debo tomar los datos

		public async Task<string> RecuperaOTCAsync()
		{

			if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
				//Retornará el valor encontrado en la página web 
				string codigo = await RecuperaOTC_server();
				string anterior = MyStringOTC; // 02/10/2019
				MyStringOTC = codigo;
				// 02/10/2019
				if (anterior != MyStringOTC)
				{
					intContador = 1;
				}
				else
				{
					intContador = 0;
				}


				// 02/10/2019
				//Generar un loading ya que va a dar un cambio en la pantalla y el timer que tengo no lo acpeta
				if (intContador == 1) {
					Title = "Obteniendo código...";
					using (var dialog = Acr.UserDialogs.UserDialogs.Instance.Progress(Title, null, null, true, Acr.UserDialogs.MaskType.Gradient))
					{
					
						await Task.Delay(500);

						dialog.PercentComplete = 50;
						await Task.Delay(500);
						dialog.PercentComplete = 100;
						await Task.Delay(500);
					}
					intContador = 0;
				}
				return codigo;


			}
			else
			{
				//Toma los datos del SO
				return (MyStringOTC = RecuperaOTC_local());
			}


		}


		//Retorna el OTC del SO que lo hace como prueba. 
		public string RecuperaOTC_local()
		{
		 //Lo primero que se hace en el método es obtener la hora del sistema operativo (SO). 
		 //Esto con la finalidad de hacer pruebas.


			DateTime mytimenow = DateTime.Now;
			mytimenow = TimeZoneInfo.ConvertTimeToUtc(mytimenow);
			mytimenow = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(mytimenow, "America/Guayaquil");
			MyStringFecha = mytimenow.ToString("u");
			int minutos = mytimenow.Minute;
			int horas = mytimenow.Hour;
			int dias = mytimenow.Day;

			//fecha
			int D1, // unidad MINUTOS
				D2, // decena MINUTOS
				D3, // decena DIAS
				D4, // unidad DIAS

				 H3,  //SUMA H+M para Decena
				 H4; //SUMA H+M para Unidad
					 // CONSTANTES q contienen los numeros de la serie leibron para cada categoria.
			int In_H_U, Des_H_U,
				In_D_U, Des_D_U,
				In_H_D, Des_H_D,
				In_D_D, Des_D_D,
				In_Min_D, Des_Min_D,
				In_Min_U, Des_Min_U;


		
			if (dias < 10)
			{ D1 = 0; D2 = dias; }
			else
			{
				int unidad = 0, decena = 0;
				while (dias >= 10)
				{
					decena = dias / 10; // 19/ 10 = 1
					unidad = dias % 10; //19 % 10= 9
					dias = decena + unidad;
				}
			}
			//Los valores de D1 y D2 son los correspondientes a los minutos
			if (minutos < 10)
			{ D2 = 0; D1 = minutos; }
			else
			{
				D2 = minutos / 10;
				D1 = minutos % 10;
			}

			if (dias < 10)
			{ D3 = 0; D4 = dias; }
			else
			{
				D3 = dias / 10;
				D4 = dias % 10;
			}

            if (horas < 10)
            { H3 = minutos; H4 = horas + minutos; }
            else
            {
                //07 p(19-18)
                H3 = (horas / 10) + minutos;
                H4 = (horas % 10) + minutos;
            }

            
				In_H_U = 1;
				In_D_U = 2;
				In_H_D = 1;
				In_D_D = 2;
				In_Min_D = 1;
				In_Min_U = 2;
				Des_H_U = 2;
				Des_D_U = 1;
				Des_H_D = 2;
				Des_D_D = 1;
				Des_Min_D = 2;
				Des_Min_U = 1;

           
            D1 = (D1 * Des_H_U) + In_H_U;
            D2 = (D2 * Des_D_U) + In_D_U;
            D3 = (D3 * Des_H_D) + In_H_D;
            D4 = (D4 * Des_D_D) + In_D_D;
            H3 = (H3 * Des_Min_D) + In_Min_D;
            H4 = (H4 * Des_Min_U) + In_Min_U;

            //Metodo del argoritmo para reducir
            int Res_Minutos;
            if (minutos % 2 == 0)
            {
                Res_Minutos = 1;
            }
            else
            {
                Res_Minutos = 2;
            }

            // Casos donde son iguales los dígitos del día
             if (D3==D4)
            {
                if (Res_Minutos==1)
                {
                    D3 = D3 * minutos;
                }
                else
                {
                    D4 = D4 * minutos;
                }
            }

            //metodo para reducir los dígitos hasta que quede solo 1 digito.
            int aux1, aux2;

            aux1 = 0; aux2 = 0;
            while (D1 >= 10)
            {
                aux1 = D1 / 10;
                aux2 = D1 % 10;
                D1 = aux1 + aux2;
            }

            aux1 = 0; aux2 = 0;
            //Minuto
            while (D2 >= 10)
            {
                aux1 = D2 / 10;
                aux2 = D2 % 10;
                D2 = aux1 + aux2;
            }
            //Día
            aux1 = 0; aux2 = 0;
            while (D3 >= 10)
            {
                aux1 = D3 / 10;
                aux2 = D3 % 10;
                D3 = aux1 + aux2;
            }
            //Día
            aux1 = 0; aux2 = 0;
            while (D4 >= 10)
            {
                aux1 = D4 / 10;
                aux2 = D4 % 10;
                D4 = aux1 + aux2;
            }
            //Hora
            aux1 = 0; aux2 = 0;
            while (H3 >= 10)
            {
                aux1 = H3 / 10;
                aux2 = H3 % 10;
                H3 = aux1 + aux2;
            }
            //hora
            aux1 = 0; aux2 = 0;
            while (H4 >= 10)
            {
                aux1 = H4 / 10;
                aux2 = H4 % 10;
                H4 = aux1 + aux2;
            }

            int resultado = H4 + (H3 * 10) + (D4 * 100) + (D3 * 1000) + (D2 * 10000) + (D1 * 100000);
            return resultado.ToString();

        }

		/// <summary>
		/// El cliente http de la página. 
		/// </summary> 
		/// <returns>El cliente http de la página. </returns> 
		private HttpClient GetCliente()
		{
			return new HttpClient
			{
				DefaultRequestHeaders = {
				{ "Accept", "application/json" },
				{ "Connection", "Keep-Alive" },
				{"Keep-Alive", "timeout=600"}
				}

			};
		}

		private async Task<string> RecuperaOTC_server()
		{
			string aux = "";
			string service = await this.RecuperaTokenServer();
			if (service == "ERROR")
			{
				aux = "Connection error!";
			}
			else
			{
				
				aux = service.Substring(15,6);
			}


			return aux;
			//Task RecuperaTokenServer método que retorna 
			//La tarea proporciona el token con el que se valida en el servidor.
			//ToString.Substring(desde el lugar en el que debe iniciar la busqueda,cantidad de caracteres hasta dónde termina)

		}
		/// <summary>
		/// Método que llama el servicio REST enviando como parámetro la constante URL
		/// 
		/// </summary>
		/// <returns>Task string</returns>
		public async Task<string> RecuperaTokenServer()
		{
			string response = "";

			HttpClient client = this.GetCliente();
			int Contador = 0;
			try
			{
				while (Contador <= 3)
				{
					Contador++;
					try
					{
						HttpResponseMessage responseMessage = await client.GetAsync(URL);
						if (responseMessage.IsSuccessStatusCode)
						{
							Contador = 4;
							response = await responseMessage.Content.ReadAsStringAsync();
							return response;
						}
					}
					catch
					{
						response = "ERROR";
					}
				}
				return response = "ERROR";
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.Message);
				return response = "ERROR";
			}		
			finally
			{
				client.Dispose();
			}
		}
		#endregion
	}
}
