/*
 * Passes two list requests straight through to UffWebProxy; GetCUByDip returns the proxy's CU
 * list, typed as CedoDto like the Cedo list.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using Xamarin.Forms;
namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public class CedoService : ServiceBase
	{
		public async Task<List<CedoDto>> GetCedoList()
		{
			return await UffWebProxy.GetCedoList();
		}

		public async Task<List<CedoDto>> GetCUByDip()
		{
			return await UffWebProxy.GetCUList();
		}
	}
}
