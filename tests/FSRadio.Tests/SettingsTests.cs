using System;
using System.Runtime.Serialization;
using Microsoft.Win32;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// The settings key in a test registry (HOME is set by test.runsettings); every test that reads
    /// settings is in the Program collection so they do not run at the same time.
    /// </summary>
    public class RegistryFixture
    {
        public RegistryFixture()
        {
            Assert.StartsWith("/tmp/", Environment.GetEnvironmentVariable("HOME"));
            Settings = new AppSettings(null);
        }

        public AppSettings Settings { get; }

        public static void Remove(string name)
        {
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).DeleteValue(name, false);
        }
    }

    [Collection("Program")]
    public class SettingsTests : IClassFixture<RegistryFixture>
    {
        private readonly AppSettings settings;

        public SettingsTests(RegistryFixture fixture)
        {
            settings = fixture.Settings;
        }

        [Fact]
        public void Job60_SavedSettingsAreReadBackByTheNextRun()
        {
            RegistryFixture.Remove("Range");
            Assert.Equal(100, settings.Range);
            settings.Range = 150;
            settings.EnableRadioDistanceFailureEffect = false;
            var next = new AppSettings(null);
            Assert.Equal(150, next.Range);
            Assert.False(next.EnableRadioDistanceFailureEffect);
            Assert.Equal(settings.UserId, next.UserId);
        }

        [Fact]
        public void Job61_EmptyCallsignIsBuiltFromTheTailNumberPrefix()
        {
            var form = (FSRadioMain)FormatterServices.GetUninitializedObject(typeof(FSRadioMain));
            typeof(FSRadioMain).GetProperty("TailNumberPrefix").SetValue(form, "C-");
            var withForm = new AppSettings(form);
            withForm.Callsign = string.Empty;
            Assert.Matches("^C-[A-Z0-9]{5}$", withForm.Callsign);
            RegistryFixture.Remove("Callsign");
            Assert.Matches("^N[A-Z0-9]{5}$", withForm.Callsign);
        }

        [Fact]
        public void Job56_BindingIsStoredAsJsonAndClearedByNull()
        {
            var binding = new JoystickBinding { DeviceType = BindingDeviceType.JoystickPov, JoystickGuid = Guid.NewGuid(), Name = "Stick", ButtonOrKey = 1, Direction = 18000 };
            settings.PlayPauseBinding = binding;
            var read = settings.PlayPauseBinding;
            Assert.True(binding.Equals(read));
            settings.PlayPauseBinding = null;
            Assert.Null(settings.PlayPauseBinding);
        }
    }
}
