/*
 * Static fields hold the operator's login and connection settings plus a session identifier, which
 * any code in the process can read or overwrite.
 */
namespace Ixtarix.Common
{
    using Ixtarix.RCP.NET;

    /// <summary>
    /// 程序的登录状态：操作员信息与登录后的UserGuid
    /// </summary>
    public static class PublicString
    {
        public static class OperatorInfo
        {
            public static string userCode = "";
            public static string userPass = "";
            public static string accountID = "";
            public static string facadeURL = "";
            /// <summary>
            /// This is the only field with a non-empty default: links start as HTTP.
            /// </summary>
            public static emLinkType linkType = emLinkType.emHTTP;
            public static string DBType = "";
        }

        public static string UserGuid = "";
    }
}
