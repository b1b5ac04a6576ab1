/*
 * Prism event whose payload is an ObservableCollection of ProjectCollaboratorDTO.
 */
using Application.MobileApp.DTOs;
using Prism.Events;
using System.Collections.ObjectModel;

namespace Application.MobileApp.Events
{
    public class AddCollaboratorsInListEvent : PubSubEvent<ObservableCollection<ProjectCollaboratorDTO>>
    {

    }
}
