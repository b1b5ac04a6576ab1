/*
 * Prism event whose payload is a sequence of strings.
 */
using Application.MobileApp.DTOs;
using Prism.Events;
using System.Collections.Generic;

namespace Application.MobileApp.Events
{
    public class TaskCollaboratorFilterSelectionEvent : PubSubEvent<IEnumerable<string>>
    {
        
    }
}
