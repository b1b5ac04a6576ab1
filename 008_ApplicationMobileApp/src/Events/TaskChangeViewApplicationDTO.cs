/*
 * Wraps the selected view as a plain int for TaskChangeViewEvent subscribers.
 */
using Domain.Enums;

namespace Application.MobileApp.Events
{
    public class TaskChangeViewApplicationDTO
    {
        public int SelectedView { get; set; }

        public TaskChangeViewApplicationDTO(int selectedView)
        {
            SelectedView = selectedView;
        }
    }
}
