/*
 * Cutscene state for EnableCutsceneMode: Disable turns it off, Dialog on.
 */
namespace DrareTor
{
    public enum CutsceneMode
    {
        Disable,
        Dialog
    }
}
