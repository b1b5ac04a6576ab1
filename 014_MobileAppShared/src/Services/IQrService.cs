/*
 * Declares reading a scanned QR string and generating a QR for an account number, amount and
 * statement.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace MobileApp.Shared.Services;

public interface IQrService
{
    Task<ControllerResult<ReadQrCodeResponse>> ReadQrCode(string qrCode);
    Task<ControllerResult<GenerateQrCodeResponse>> GenerateQr(string bankAccountNumber, decimal amount, string statement);
}
