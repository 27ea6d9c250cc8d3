/*
 * Exercises the hat powerup on a fresh round stage: triggering, veto by an event handler,
 * stopping, the cooldown that re-enables the HUD button, layer setup, a missing data id and the
 * icon lookup. The last test saves the stage's powerup data bank to PlayerPrefs and restores it
 * into a second bank. The constructor builds the stage and steps one frame before each test body
 * runs.
 */
using UnityEngine;
using Xunit;

public class PowerupTests : Play
{
    readonly Scenes.Stage st;

    public PowerupTests()
    {
        st = Scenes.Round();
        Frames(1);
    }

    /// <summary>
    /// Effects are found as direct children whose names end in "(Clone)", the suffix Unity gives to
    /// instantiated copies, so this fails with a null reference if the effect was never spawned
    /// under the hat.
    /// </summary>
    ParticleSystem Effect(string name)
    {
        return st.Hat.transform.Find(name + "(Clone)").GetComponent<ParticleSystem>();
    }

    [Fact]
    public void TheHatPowerRunsForItsDurationAndItsButtonReturnsAfterTheCooldown()
    {
        Assert.True(st.Hat.TriggerPower());
        // Disabling the button here lets the later checks show that the end of the cooldown, not
        // the trigger, turns it back on.
        st.Hud.EnablePowerupButton(false);
        Assert.True(st.Hat.IsActive && st.Hat.IsCoolingDown);
        Assert.Equal(2f, st.Hat.Value);
        Assert.Equal(0.5f, st.Hat.SecondaryValue);
        Assert.True(Effect("HatBurst").isPlaying);
        Assert.Contains("Audio: HatPowerup plays HatPower", Log.ToString());

        // 255 frames at 0.02 s is 5.1 s, just past the 5-second Duration that the bank test below
        // reads from the saved data.
        Frames(255);
        Assert.False(st.Hat.IsActive);
        Assert.Equal(1f, st.Hat.Value);
        Assert.False(Effect("HatBurst").isPlaying);
        Assert.True(st.Hat.IsCoolingDown && !st.PowerupButton.controlIsEnabled);

        // Together with the earlier frames this is 405 frames, 8.1 s after the trigger, which
        // passes the 8-second ButtonCooldown.
        Frames(150);
        Assert.False(st.Hat.IsCoolingDown);
        Assert.True(st.PowerupButton.controlIsEnabled);
    }

    [Fact]
    public void AVetoStopsTheStartButNotTheCooldown()
    {
        string heard = null;
        // The handler sees the type, a start flag, the value and the secondary value; returning
        // false vetoes the start.
        st.Hat.PowerupEvent += (type, start, value, secondary) =>
        {
            heard = type + " " + start + " " + value + " " + secondary;
            return false;
        };
        Assert.False(st.Hat.TriggerPower());
        Assert.Equal("eHat True 2 0.5", heard);
        Assert.False(st.Hat.IsActive || Effect("HatBurst").isPlaying);
        Assert.True(st.Hat.IsCoolingDown);
    }

    [Fact]
    public void TheGlowStopsWithThePowerOnlyWhenNoHatsAreLeft()
    {
        Assert.True(Effect("HatGlow").isPlaying);
        st.Hat.TriggerPower();
        st.Hat.StopPower();
        Assert.True(Effect("HatGlow").isPlaying);

        // With no hats left, stopping the power also stops the glow, and Cooldown then leaves the
        // button disabled.
        ItemDataBank.Instance.CurrentHat.Count = 0;
        st.Hat.TriggerPower();
        st.Hat.StopPower();
        Assert.False(Effect("HatGlow").isPlaying);
        st.Hud.EnablePowerupButton(false);
        st.Hat.Cooldown();
        Assert.False(st.PowerupButton.controlIsEnabled);
    }

    [Fact]
    public void SetupPutsTheWholeHatOnTheGameOrUILayer()
    {
        Transform locator = st.Hat.transform.Find("Locator");
        Assert.Equal(LayerMask.NameToLayer("Default"), locator.gameObject.layer);
        st.Hat.Setup(false);
        Assert.Equal(LayerMask.NameToLayer("UI"), st.Hat.gameObject.layer);
        Assert.Equal(LayerMask.NameToLayer("UI"), locator.gameObject.layer);
        Assert.Equal(LayerMask.NameToLayer("UI"), Effect("HatGlow").gameObject.layer);
    }

    [Fact]
    public void AnUnknownIdIsLoggedAndGivesAnEmptyRecord()
    {
        // Points the hat at an id that no bank record carries.
        Host.Set(st.Hat, new { m_dataId = "hat_missing" });
        st.Hat.Setup(true);
        Assert.Contains("Error: Failed to get powerup data 'hat_missing'", Log.ToString());
        Assert.True(st.Hat.CheckType(PowerupType.eNone) && st.Hat.CheckActiveMode(PowerActiveMode.eNone));
        Assert.True(st.Hat.TriggerPower());
        // The empty record has no cooldown, so a trigger succeeds without starting one.
        Assert.False(st.Hat.IsCoolingDown);
    }

    [Fact]
    public void TheIconMaterialComesFromResources()
    {
        Assert.Equal("PowerupIcon", st.Hat.IconMaterial.name);
        // An empty icon name yields no material.
        Host.Set(st.Hat, new { m_iconName = "" });
        Assert.Null(st.Hat.IconMaterial);
    }

    [Fact]
    public void TheBankFindsTheFirstRecordAndRestoresSavedValuesIntoAFreshBank()
    {
        st.Powerups.Serialize("Save.");
        Assert.Equal(5f, PlayerPrefs.GetFloat("Save.Powerups.Data.hat_power.Duration"));

        Host.NewScene();
        // Both records share one id, so FindPowerup must return the first of them.
        Scenes.Add<PowerupDataBank>(Scenes.Obj("PowerupDataBank", null), new
        {
            m_powerups = new[] { new { m_id = "hat_power", m_value = 0f }, new { m_id = "hat_power", m_value = 9f } }
        });
        PowerupDataBank bank = PowerupDataBank.Instance;
        Assert.NotSame(st.Powerups, bank);
        Assert.Null(bank.FindPowerup("hat_missing"));
        PowerupDataBank.PowerupData data = bank.FindPowerup("hat_power");
        Assert.Same(bank.Powerups[0], data);

        // Restoring from the "Save." keys overwrites every field of the found record, so its value
        // of 0 becomes the saved 2.
        bank.Deserialize("Save.");
        Assert.Equal(PowerupType.eHat, data.Type);
        Assert.Equal(PowerActiveMode.eTimed, data.ActiveMode);
        Assert.Equal(2f, data.Value);
        Assert.Equal(0.5f, data.SecondaryValue);
        Assert.Equal(5f, data.Duration);
        Assert.Equal(8f, data.ButtonCooldown);
    }
}
