/*
 * Declares statement access per IBAN: current statement info and its PDF, statement history and a
 * history PDF by hashed id, and confirming delivery of a statement by id.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;
using ZalriFen.Frontend.Shared.Modules.Statements.Responses;

namespace MobileApp.Shared.Services;

public interface IStatementsService
{
    Task<IEnumerable<BankAccountStatementInfoModel>> GetBankAccountStatementInfo(string iban);
    Task<ControllerResult<GetStatementsPdfResponse>> GetStatementsPdf(string iban);

    Task<IEnumerable<BankAccountStatementHistoryModel>> GetStatementsHistory(string iban);
    /// <summary>
    /// A history PDF needs both the entry's hashed id and the IBAN of its account.
    /// </summary>
    Task<ControllerResult<GetStatementsHistoryPdfResponse>> GetStatementsHistoryPdf(string hashedId, string iban);
    Task<ControllerResult<ConfirmStatementDeliveredResponse>> ConfirmStatementDelivered(string statementId);
}
