using UnityEngine;
using Xunit;

public class MenuAndSettingsTests : EngineTest
{
    [Fact]
    public void UnlockAllLevelsTogglesTheKeyTheLabelAndThePaths()
    {
        MainCamera();
        GameObject menu = Make("MenuController");
        Add<AudioSource>(menu);
        Add<MenuBehaviour>(menu);
        Activate(menu);
        GameObject pathObject = Make("Path1");
        Add<FadeSequence>(pathObject);
        GameObject fader = Make("Fader");
        FadeAndColliderSwitch unlockFader = Add<FadeAndColliderSwitch>(fader);
        Add<PathBehaviour>(pathObject, p => { p.key = "HandCompleted"; p.unlockLevelFader = unlockFader; });
        Activate(fader); Activate(pathObject);
        GameObject toggle = Make("UnlockLevels");
        Add<BoxCollider2D>(toggle);
        TextMesh label = Add<TextMesh>(toggle);
        UnlockLevels unlock = Add<UnlockLevels>(toggle, u => u.label = label);
        Activate(toggle);
        EngineHost.Step();
        Assert.False(unlockFader.isActive);

        EngineHost.Tap(toggle);

        Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlocked"));
        Assert.Equal("L E V E L S\nU N L O C K E D", label.text);
        Assert.True(unlockFader.isActive);

        EngineHost.Tap(toggle);
        Assert.Equal(0, PlayerPrefs.GetInt("levelsUnlocked"));
        Assert.False(unlockFader.isActive);
    }
}
