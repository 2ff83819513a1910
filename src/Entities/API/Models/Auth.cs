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

namespace TorroRex.Entities.API.Models.Auth
{
    public class EmailModel
    {
        [Required, EmailAddress]
        public string Email { get; set; }
    }

    public class VerifyPasswordResetModel : EmailModel
    {
        [Required]
        public string Code { get; set; }
    }

    /// <summary>Allows one password reset until it expires.</summary>
    public class PasswordResetToken
    {
        public string Token { get; set; }
        public System.DateTime ExpiresAt { get; set; }
    }

    public class ResetPasswordModel
    {
        [Required]
        public string Token { get; set; }

        [Required]
        public string Password { get; set; }

        [Compare(nameof(Password))]
        public string ConfirmPassword { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.Auth.Mobile
{
    public class EmailVerify
    {
        [Required, EmailAddress]
        public string Email { get; set; }
    }

    public class LoginEmail : EmailVerify
    {
        [Required]
        public string Code { get; set; }
    }

    public class TokenMobile
    {
        public TokenMobile(string token)
        {
            Token = token;
        }

        public string Token { get; set; }
    }

    public class PhoneNumberMobile
    {
        [Required]
        public string PhoneNumber { get; set; }
    }
}
