/*
 * Defines two immutable event payloads that cells pass through ObvaDexManager's
 * SendCellEventToRegistered and SendCommentInfoCellEventToRegistered to whoever subscribed. Every
 * property has a private setter and is set once in the constructor, so handlers can read but not
 * alter what the sender reported.
 */
using System;
namespace MobileApp.Specific.Logic.ObvaDex
{
    public class ExpenseCellEventArgs : EventArgs
    {
        public ExpenseCellActionType Type { get; private set; }
        public int? Id { get; private set; }
        public int CatalogId { get; private set; }
        public string Content { get; private set; }
        public string ViewInstance { get; private set; }
        public string ListViewInstance { get; private set; }
        public bool NoGridRefresh { get; private set; }

        /// <summary>
        /// Only noGridRefresh and id are optional, defaulting to false and null; the comment-info
        /// variant below requires noGridRefresh explicitly.
        /// </summary>
        public ExpenseCellEventArgs(string viewInstance, string listViewInstance, ExpenseCellActionType type, int catalogId, string content, bool noGridRefresh = false, int? id = null)
        {
            ViewInstance = viewInstance;
            ListViewInstance = listViewInstance;
            Type = type;
            CatalogId = catalogId;
            Content = content;
            Id = id;
            NoGridRefresh = noGridRefresh;
        }
    }

    public class CommentInfoCellEventArgs : EventArgs
    {
        public ExpenseCellActionType Type { get; private set; }
        public int? Id { get; private set; }
        public int VirtualTask { get; private set; }
        public int TaskContainerIdentifier { get; private set; }
        public int? WorkTimeId { get; private set; }
        public int? ProjectTaskId { get; private set; }
        public string Content { get; private set; }
        public string ViewInstance { get; private set; }
        public bool NoGridRefresh { get; private set; }

        /// <summary>
        /// Unlike ExpenseCellEventArgs, it carries no list view instance or catalog id and instead
        /// identifies its target by task container plus optional work time and project task ids.
        /// </summary>
        public CommentInfoCellEventArgs(string viewInstance, ExpenseCellActionType type, int taskContainerIdentifier, int? workTimeId, int? projectTaskId, string content, bool noGridRefresh, int? id = null)
        {
            ViewInstance = viewInstance;
            Type = type;
            TaskContainerIdentifier = taskContainerIdentifier;
            WorkTimeId = workTimeId;
            ProjectTaskId = projectTaskId;
            Content = content;
            NoGridRefresh = noGridRefresh;
            Id = id;
        }
    }
}
