// Placeholder: the hidden-object stage and item check builders are being written.
static partial class Scenes
{
    static void InGameHiddenObject() { }
    static void Checking() { }
}
