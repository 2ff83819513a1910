using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smpp;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Auth.Mobile;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.SmsModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class SmsService : ISmsService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public SmsService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        public async Task<string> Send(SendSMSRequestModel request)
        {
            using var client = new SmppClient();
            await client.ConnectAsync(_config.Smpp.IP, _config.Smpp.Port);
            await client.BindAsync(_config.Smpp.SystemId, _config.Smpp.Password);
            var messageId = await client.SubmitAsync(_config.Smpp.SourceAddress, request.Msisdn, request.Message);
            await client.UnbindAsync();
            return messageId;
        }

        public Task<bool> IsPresent(string msisdn) =>
            _db.Clients.AnyAsync(c => c.PhoneNumber == msisdn || _db.ClientLines.Any(l => l.ClientId == c.Id && l.Msisdn == msisdn));
    }

    public class OTPCodeService : IOTPCodeService
    {
        private static readonly Dictionary<OTPType, (string En, string Ar)> Purposes = new Dictionary<OTPType, (string, string)>
        {
            [OTPType.Email] = ("confirm your e-mail address", "تأكيد بريدك الإلكتروني"),
            [OTPType.PasswordReset] = ("reset your password", "إعادة تعيين كلمة المرور"),
            [OTPType.EarlyAccess] = ("get early access", "الحصول على الوصول المبكر"),
            [OTPType.SecondaryLine] = ("add this number to an account", "إضافة هذا الرقم إلى حساب")
        };
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;
        private readonly ISmsService _smsService;

        public OTPCodeService(TorroRexOperationsDB db, ConfigurationSettings config, ISmsService smsService)
        {
            _db = db;
            _config = config;
            _smsService = smsService;
        }

        public async Task<TotalsBase> GetTotals(OtpCodeParameters parameters) =>
            new TotalsBase { Count = await _db.OTPCodes.CountAsync(c => parameters.AddedDate == null || c.AddedDate >= parameters.AddedDate) };

        public async Task Send(string target, OTPType type, ServiceLanguage language)
        {
            var code = RandomNumberGenerator.GetInt32((int)Math.Pow(10, _config.Otp.Length)).ToString().PadLeft(_config.Otp.Length, '0');
            _db.OTPCodes.Add(new OTPCode { Target = target, Code = code, Type = type, AddedDate = DateTime.UtcNow, ExpiresAt = DateTime.UtcNow.AddMinutes(_config.Otp.ExpiryMinutes) });
            await _db.SaveChangesAsync();

            var purpose = Purposes[type];
            var text = language.Localize($"Your code to {purpose.En} is {code}. It expires in {_config.Otp.ExpiryMinutes} minutes.",
                $"رمزك لـ{purpose.Ar} هو {code}. تنتهي صلاحيته خلال {_config.Otp.ExpiryMinutes} دقائق.");
            if (target.Contains('@'))
                await MailHelper.SendAsync(_config.Email, target, language.Localize("Your verification code", "رمز التحقق الخاص بك"), text);
            else
                await _smsService.Send(new SendSMSRequestModel { Msisdn = target, Message = text });
        }

        public async Task<string> GetAutoPaymentSMS(Entities.API.Models.Auth.Mobile.PhoneNumberMobile phoneNumber, ServiceLanguage language, string code)
        {
            var text = language.Localize($"Your code to confirm the automatic payment of your bill is {code}.", $"رمز تأكيد الدفع التلقائي لفاتورتك هو {code}.");
            await _smsService.Send(new SendSMSRequestModel { Msisdn = phoneNumber.PhoneNumber.ToSaudiNationalNumber(), Message = text });
            return text;
        }

        public async Task ValidateConfirmationCode(string target, string code, OTPType type)
        {
            var latest = await _db.OTPCodes.Where(c => c.Target == target && c.Type == type).OrderByDescending(c => c.Id).FirstOrDefaultAsync();
            if (latest == null || latest.IsUsed || latest.ExpiresAt < DateTime.UtcNow || latest.Code != code)
                throw new KSAException(KSAExceptionCode.Otp.InvalidCode);
            latest.IsUsed = true;
            await _db.SaveChangesAsync();
        }
    }

    public class EmailVerficationService : IEmailVerficationService
    {
        private readonly IOTPCodeService _otpCodeService;

        public EmailVerficationService(IOTPCodeService otpCodeService)
        {
            _otpCodeService = otpCodeService;
        }

        public Task SendConfirmationOTP(EmailVerify emailVerify, ServiceLanguage language) =>
            _otpCodeService.Send(emailVerify.Email, OTPType.Email, language);
    }
}
