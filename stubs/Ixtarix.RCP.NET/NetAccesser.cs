// Stand-in for the maker's RCP client (Ixtarix.RCP.NET.NetAccesser and emLinkType), served by no registry.
// DoPostBack does not go over HTTP or TCP: it calls the in-process stand-in facade (Facade.cs).
using System;

namespace Ixtarix.RCP.NET
{
    public enum emLinkType
    {
        emHTTP,
        emTCP
    }

    public class NetAccesser
    {
        private readonly string facadeURL;

        public NetAccesser(string facadeURL, emLinkType linkType)
        {
            this.facadeURL = facadeURL;
        }

        public string DataBaseNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserGuid { get; set; } = "";
        public bool HasError { get; private set; }
        public Exception Error { get; private set; }

        public object DoPostBack(string service, string userGuid, string method, object param)
        {
            return DoPostBack(service, userGuid, method, param, 0, false);
        }

        /// <summary>
        /// 调用门面服务；出错时HasError为真，Error为异常，返回null
        /// </summary>
        public object DoPostBack(string service, string userGuid, string method, object param, int timeout, bool flag)
        {
            HasError = false;
            Error = null;
            try
            {
                return Facade.Call(facadeURL, service, userGuid, method, param);
            }
            catch (Exception ex)
            {
                HasError = true;
                Error = ex;
                return null;
            }
        }
    }
}
