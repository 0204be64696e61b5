/// <summary>
/// Static flag for showing the tutorial, kept for the whole running session.
/// </summary>
public static class Save
{
    public static bool showTutorial {get; set; } = true;
}
