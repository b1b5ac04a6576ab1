/*
 * Handles an account's statements through the statements controller. Lists are read per IBAN and
 * give empty sequences when a call fails. The PDFs of new statements and of history entries come
 * back wrapped with CreateControllerResult. Delivery of a statement is confirmed by its id.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Statements.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;
using ZalriFen.Frontend.Shared.Modules.Statements.Requests;
using ZalriFen.Frontend.Shared.Modules.Statements.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// An account's statements: what is waiting to be printed, the PDF of the new ones, the history and
/// confirming a statement arrived.
/// </summary>
public class StatementsService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IStatementsController statementsController) : BaseService(platform, logHandler, installationProcessor, securityApi), IStatementsService
{
    public async Task<IEnumerable<BankAccountStatementInfoModel>> GetBankAccountStatementInfo(string iban)
    {
        // The single IBAN is wrapped in a list; a failed call gives an empty sequence rather than
        // an error.
        var response = await statementsController.GetBankAccountStatementInfo(new GetBankAccountStatementInfoRequest { BankAccountNumbers = [iban] });
        return response?.ResultCode == GeneralResultCode.Success ? response.BankAccountStatementsInfo ?? [] : [];
    }

    public async Task<ControllerResult<GetStatementsPdfResponse>> GetStatementsPdf(string iban)
    {
        var response = await statementsController.GetStatementsPdf(new GetStatementsPdfRequest { BankAccountNumber = iban });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<IEnumerable<BankAccountStatementHistoryModel>> GetStatementsHistory(string iban)
    {
        var response = await statementsController.GetStatementsHistory(new GetStatementsHistoryRequest { BankAccountNumber = iban });
        // A null response, a code other than Success or a null list all give an empty sequence.
        return response?.ResultCode == GeneralResultCode.Success ? response.BankAccountStatementHistory ?? [] : [];
    }

    public async Task<ControllerResult<GetStatementsHistoryPdfResponse>> GetStatementsHistoryPdf(string hashedId, string iban)
    {
        // A history PDF is addressed by the entry's hashed id together with the account's IBAN.
        var response = await statementsController.GetStatementsHistoryPdf(new GetStatementsHistoryPdfRequest { HashedId = hashedId, BankAccountNumber = iban });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<ConfirmStatementDeliveredResponse>> ConfirmStatementDelivered(string statementId)
    {
        // PrintSuccessful is always sent as true; this method cannot report a failed print.
        var response = await statementsController.ConfirmStatementDelivered(new ConfirmStatementDeliveredRequest { StatementId = statementId, PrintSuccessful = true });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
