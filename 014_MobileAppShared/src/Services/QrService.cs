/*
 * Sends QR requests to the QR controller and wraps each reply with CreateControllerResult. A
 * scanned code is passed as raw text for reading, and a receiving code is generated from an
 * account, an amount and a statement.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Qr.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Qr.Models;
using ZalriFen.Frontend.Shared.Modules.Qr.Requests;
using ZalriFen.Frontend.Shared.Modules.Qr.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// QR codes: what a scanned code asks for (the server reads it), and a code to receive a transfer.
/// </summary>
public class QrService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IQrController qrController) : BaseService(platform, logHandler, installationProcessor, securityApi), IQrService
{
    public async Task<ControllerResult<ReadQrCodeResponse>> ReadQrCode(string qrCode)
    {
        // The scanned text is passed unchanged; the client does no parsing of its own.
        var response = await qrController.ReadQrCode(new ReadQrCodeRequest { QrCode = qrCode });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GenerateQrCodeResponse>> GenerateQr(string bankAccountNumber, decimal amount, string statement)
    {
        var response = await qrController.GenerateQrCode(new GenerateQrCodeRequest
        {
            QrGeneration = new QrEpcGenerationModel { BankAccountNumber = bankAccountNumber, Amount = amount, Statement = statement }
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
