// Stand-in for Microsoft.WindowsAPICodePack.Taskbar: there is no Windows taskbar here, so the
// progress state and value given are only kept.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Normal = 2
    }

    public class TaskbarManager
    {
        public static TaskbarManager Instance { get; } = new TaskbarManager();

        public TaskbarProgressBarState ProgressState { get; private set; }

        public int ProgressValue { get; private set; }

        public int ProgressMaximum { get; private set; }

        public void SetProgressState(TaskbarProgressBarState state)
        {
            ProgressState = state;
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
            ProgressValue = currentValue;
            ProgressMaximum = maximumValue;
        }
    }
}
