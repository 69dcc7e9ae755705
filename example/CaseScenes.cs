// Placeholder: the office and area map builders are being written.
static partial class Scenes
{
    static void CaseScene() { }
    static void AreaScene() { }
}
