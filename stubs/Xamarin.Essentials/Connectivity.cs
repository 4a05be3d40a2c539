// Build del dispositivo de Xamarin.Essentials: Connectivity según el estado de red de esta máquina.
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
	public enum NetworkAccess
	{
		Unknown,
		None,
		Local,
		ConstrainedInternet,
		Internet
	}

	public static class Connectivity
	{
		public static NetworkAccess NetworkAccess =>
			NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;
	}
}
