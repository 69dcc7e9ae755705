// Placeholder: the menu scenes' builders are being written.
static partial class Scenes
{
    static void Loading() { }
    static void GameMenu() { }
    static void OpeningStory() { }
    static void EndingStory() { }
    static void Credit() { }
}
