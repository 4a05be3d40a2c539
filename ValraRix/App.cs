/*
 * Shared application object; its constructor makes a new MainPage the start page.
 */
using Xamarin.Forms;

namespace ValraRix
{
	public partial class App : Application
	{
		public App()
		{
			MainPage = new MainPage();
		}
	}
}
