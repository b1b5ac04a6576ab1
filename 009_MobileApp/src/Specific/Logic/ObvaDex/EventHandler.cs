/*
 * Declares handler delegates that receive a sender and either expense or comment-info cell
 * arguments.
 */
using MobileApp.Specific.Ui.ObvaDex;
namespace MobileApp.Specific.Logic.ObvaDex
{
public delegate void OnExpenseCellEvent(object sender, ExpenseCellEventArgs e);
public delegate void OnCommentInfoCellEvent(object sender, CommentInfoCellEventArgs e);
}
