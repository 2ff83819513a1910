using System;

namespace TorroRex.Entities.Enums
{
    /// <summary>
    /// The kind of a session, one member per kind; an authorize attribute may combine kinds, and
    /// All admits every kind. The first commit spells the kinds in many ways; each caller is
    /// pointed at its kind's member:
    /// Admin (admin portal): Admin, ADMIN, AdminSite, AdminToken, Application, Web, CmsSession, RedUser.
    /// MobileApp (mobile app): MobileApp, Mobile, MOBILE, MobileAppToken, MobileAppUser, MobileClient,
    /// Client, AppClient, UserApp, ConsumerApp, GP, CLIENT_REGISTRATION.
    /// PublicWebPages (public web pages): PublicWebPages, ClientWeb, Webview, WebPortalUser.
    /// SmsProvider, Webook, WebsiteAPI (partner systems) and Game (the game app): as written.
    /// All (any session): All, Session.
    /// </summary>
    [Flags]
    public enum SessionTokenType
    {
        Admin = 1,
        MobileApp = 2,
        PublicWebPages = 4,
        SmsProvider = 8,
        Webook = 16,
        WebsiteAPI = 32,
        Game = 64,
        All = Admin | MobileApp | PublicWebPages | SmsProvider | Webook | WebsiteAPI | Game
    }
}
