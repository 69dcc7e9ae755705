// The scene builders, registered in build order. Each lays out only the objects, components and
// serialized fields that the scripts look up, assign or bind.
using UnityEngine;

static partial class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("Loading", Loading);
        Engine.AddScene("GameMenu", GameMenu);
        Engine.AddScene("OpeningStory", OpeningStory);
        Engine.AddScene("CaseScene", CaseScene);
        Engine.AddScene("AreaScene", AreaScene);
        Engine.AddScene("InGameHiddenObject", InGameHiddenObject);
        Engine.AddScene("EndingStory", EndingStory);
        Engine.AddScene("Credit", Credit);
        Engine.AddScene("Checking", Checking);
    }

    // The camera that Test keeps across loads, and the logo that Splash fills.
    static void Splash()
    {
        Build.MainCamera().gameObject.Add<Test>();
        Build.Obj("LOgo", 0, 0, 1).Sprite();
        Build.Obj("Splash").Sprite().gameObject.Add<Splash>();
    }
}
