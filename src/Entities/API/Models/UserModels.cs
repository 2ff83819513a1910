using System.Collections.Generic;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Models.UserModels
{
    public class AdministratorGridView
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<AdminClaimType> Claims { get; set; }
    }

    public class AdministratorTotals : TotalsBase
    {
    }

    /// <summary>An admin user as added, shown and edited; the password is only ever sent in.</summary>
    public class AdministratorDetailView
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<AdminClaimType> Claims { get; set; }
    }

    /// <summary>A row of the administrators' xlsx export.</summary>
    public class AdministratorXlsModel
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Claims { get; set; }

        public AdministratorXlsModel(AdministratorGridView administrator)
        {
            Id = administrator.Id;
            Login = administrator.Login;
            Name = administrator.Name;
            Email = administrator.Email;
            Claims = string.Join(", ", administrator.Claims);
        }
    }

    public class UserProfileDetailsView
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public SessionTokenType Type { get; set; }
        public List<AdminClaimType> Claims { get; set; }

        public UserProfileDetailsView(User user)
        {
            Id = user.Id;
            Login = user.Login;
            Name = user.Name;
            Email = user.Email;
            Type = user.Type;
            Claims = user.Claims;
        }
    }
}
