/*
 * Moves the mouse onto one spot, expects the info text to start with a spell hint, then moves the
 * mouse away and expects the earlier text to return.
 */
using TMPro;
using Xunit;

public class HoverTextTests
{
    [Fact]
    public void MouseOverShowsMessageAndLeavingRestores()
    {
        TestGame.Start();
        var info = TestGame.Find("InfoText").GetComponent<TextMeshProUGUI>();
        string before = info.text;
        Host.Run("mouse 0 -2");
        Assert.StartsWith("Spells are cast", info.text);
        Host.Run("mouse 5 3");
        Assert.Equal(before, info.text);
    }
}
