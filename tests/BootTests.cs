using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstBootGoesToAgreementThenTitle()
    {
        Boot(agreed: false);
        Assert.Equal("agreement", Scene);
        Assert.Equal(720, Screen.width);
        Assert.Equal(1280, Screen.height);
        Assert.False(PlayerPrefsX.GetBool("VideoFX"));
        Assert.Contains("RESO: 1280 : 720", log.ToString());
        Click("Accept");
        Assert.Equal("blank", Scene);
        Wait(0.2f);
        Assert.Equal("title", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("AgreementDone"));
    }
}
