/*
 * Extends ISigner with Prepare taking a DocumentInfoModel and an isListSigning flag.
 */
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace MobileApp.Shared.Signers;

public interface IDocumentSigner : ISigner
{
    void Prepare(DocumentInfoModel document, bool isListSigning);
}
