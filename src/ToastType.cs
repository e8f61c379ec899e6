/// <summary>
/// How serious a toast is: plain message, warning or error.
/// </summary>
public enum ToastType
{
    MESSAGE,
    WARNING,
    ERROR
}
