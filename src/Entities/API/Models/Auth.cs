using System.ComponentModel.DataAnnotations;

namespace TorroRex.Entities.API.Models.Auth.Open
{
    public class OpenLoginModel
    {
        [Required]
        public string Login { get; set; }

        [Required]
        public string Password { get; set; }
    }

    public class ApiKeyModel
    {
        public string Token { get; set; }
        public bool Success { get; set; }

        public ApiKeyModel(string token, bool success)
        {
            Token = token;
            Success = success;
        }
    }
}

namespace TorroRex.Entities.API.Models.Auth
{
    public class ChangePasswordDTO
    {
        [Required]
        public string OldPassword { get; set; }

        [Required]
        public string Password { get; set; }

        [Compare(nameof(Password))]
        public string ConfirmPassword { get; set; }
    }
}
