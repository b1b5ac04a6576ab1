// Stand-in for the Acr.UserDialogs package: the time picker dialog, written from its callers. The prompt is
// written to the console; TimePromptResponder gives the answer, and while it is unset the preset time is
// taken with OK.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class TimePromptConfig
    {
        public string Title { get; set; }

        public string OkText { get; set; } = "OK";

        public string CancelText { get; set; } = "Cancel";

        public bool Use24HourClock { get; set; }

        public TimeSpan? SelectedTime { get; set; }
    }

    public class TimePromptResult
    {
        public TimePromptResult(bool ok, TimeSpan selectedTime)
        {
            Ok = ok;
            SelectedTime = selectedTime;
        }

        public bool Ok { get; }

        public TimeSpan SelectedTime { get; }
    }

    public partial interface IUserDialogs
    {
        Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null);
    }

    public partial class ConsoleUserDialogs
    {
        /// <summary>Answers a time prompt in place of the user.</summary>
        public Func<TimePromptConfig, Task<TimePromptResult>> TimePromptResponder { get; set; }

        public async Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null)
        {
            var preset = config.SelectedTime ?? TimeSpan.Zero;
            Write("time", config.Title, preset.ToString(config.Use24HourClock ? "hh\\:mm" : "g"), config.OkText + " / " + config.CancelText);
            var result = TimePromptResponder == null ? new TimePromptResult(true, preset) : await TimePromptResponder(config);
            Console.WriteLine("[time] answered " + (result.Ok ? config.OkText + " " + result.SelectedTime.ToString("hh\\:mm") : config.CancelText));
            return result;
        }
    }
}
