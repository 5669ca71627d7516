/*
 * Runs the main form's startup and shutdown through Harness and checks what it stores under the
 * per-user application registry key and which dialogs it opens. The tests share that registry
 * state, so each sets the values it depends on itself. Callbacks for dialogs are registered with
 * Harness.WhenShown before the form is created.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace app_819_csharp.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartStoresTheChosenVideoSystemAndTagsThePanels()
        {
            // Removing the value, without throwing if it is already absent, sets up a first start.
            // ShowHint set to False keeps the hint popup out of this test.
            Application.UserAppDataRegistry.DeleteValue("vidsys", false);
            Application.UserAppDataRegistry.SetValue("ShowHint", "False");
            System.Environment.SetEnvironmentVariable("S819_BOARDS", "1");
            Harness.WhenShown<FirstRun>(f =>
            {
                ((RadioButton)f.Controls["radPAL"]).Checked = true;
                ((Button)f.AcceptButton).PerformClick();
            });
            Form1 form = Harness.Show();
            try
            {
                Assert.Equal("True", Application.UserAppDataRegistry.GetValue("vidsys").ToString());
                Assert.True(Harness.Get<bool[]>(form, "vidsys_pal")[3]);
                List<Panel> panels = Harness.Get<List<Panel>>(form, "panels");
                // Each of the 16 panels must carry its own index as Tag; for example,
                // panels[5].Tag is 5.
                for (int i = 0; i < 16; i++)
                {
                    Assert.Equal(i, (int)panels[i].Tag);
                }
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void HintIsShownUntilItsDontShowAgainIsChosen()
        {
            Form1 form = Harness.Start();
            form.Close();
            Application.UserAppDataRegistry.SetValue("ShowHint", "True");
            form = Harness.Show();
            PopupHint hint = null;
            foreach (Form f in Application.OpenForms)
            {
                // The ?? keeps an earlier match when the current form is not a PopupHint, so the
                // loop ends holding the last PopupHint found.
                hint = (f as PopupHint) ?? hint;
            }
            Assert.NotNull(hint);
            ((CheckBox)hint.Controls["chkDontShow"]).Checked = true;
            ((Button)hint.AcceptButton).PerformClick();
            form.Close();
            // Choosing "don't show again" must store False, which is why the next Show opens no
            // PopupHint.
            Assert.Equal("False", Application.UserAppDataRegistry.GetValue("ShowHint").ToString());

            form = Harness.Show();
            foreach (Form f in Application.OpenForms)
            {
                Assert.False(f is PopupHint);
            }
            form.Close();
        }

        [Fact]
        public void ClosingStoresTheVideoSystem()
        {
            Form1 form = Harness.Start(pal: false);
            // The form started with pal set to false, so a stored "True" can only come from the
            // close writing this flag.
            Harness.Get<bool[]>(form, "vidsys_pal")[0] = true;
            form.Close();
            Assert.Equal("True", Application.UserAppDataRegistry.GetValue("vidsys").ToString());
        }

        [Fact]
        public void NoBoardIsReportedAndTheWindowCloses()
        {
            string message = null;
            Harness.WhenShown<Form>(f =>
            {
                message = f.Text;
                f.Close();
            });
            Form1 form = Harness.Start(boards: 0);
            // Pending window messages are processed before the form's state is checked.
            Application.DoEvents();
            Assert.True(form.IsDisposed || !form.Visible);
            Assert.Equal("Error", message);
        }
    }
}
