/*
 * Gathers the task filter settings (collaborators, optional start date and deadline with their
 * checked flags, and a time filter) as the payload of TaskFilterApplicationEvent.
 */
using Application.MobileApp.DTOs;
using Application.Platform.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Application.MobileApp.Events
{
    public class TaskFilterApplicationDTO
    {
        public IEnumerable<CollaboratorDTO> Collaborators { get; set; }
        public DateTime? Deadline { get; set; }
        public bool IsDeadlineChecked { get; set; }
        public bool IsStartDateChecked { get; set; }
        public DateTime? StartDate { get; set; }
        public TimeFilterType TimeFilter { get; set; }


        /// <summary>
        /// Starts with an empty collection, so Collaborators can be enumerated without a null
        /// check.
        /// </summary>
        public TaskFilterApplicationDTO() 
        {
            Collaborators = new Collection<CollaboratorDTO>();
        }

        /// <summary>
        /// Stores the given sequence as is, so a null argument leaves Collaborators null.
        /// </summary>
        public TaskFilterApplicationDTO(IEnumerable<CollaboratorDTO> collaborators, DateTime? deadline, 
            bool isDeadlineChecked, bool isStartDateChecked, DateTime? startDate, TimeFilterType timeFilter)
        {
            Collaborators = collaborators;
            Deadline = deadline;
            IsDeadlineChecked = isDeadlineChecked;
            IsStartDateChecked = isStartDateChecked;
            StartDate = startDate;
            TimeFilter = timeFilter;
        }
    }
}
