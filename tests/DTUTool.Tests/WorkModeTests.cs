/*
 * Checks that frm_Work saves the chosen work mode to set.ini and that a newly created form reads
 * it back. It starts from an ini with no work mode and creates a serial pair so /dev/ttyS91 can be
 * chosen. Choosing the mode fills in the protocol and target port, which the reopened form must
 * show unchanged. It also checks the layout of the target boxes and Save button, and deletes the
 * pair in finally.
 */
using System.Windows.Forms;
using DTUTool;
using Xunit;

public class WorkModeTests
{
    [Fact]
    public void J10_WorkModeIsSavedToSetIniAndShownWhenReopened()
    {
        Env.Reset();
        Assert.True(common.CreatePair("/dev/ttyS90", "/dev/ttyS91"));
        try
        {
            frm_Work work = new frm_Work();
            // Index 1 is the UDP mode, as the reopened form shows, and choosing it alone fills the
            // target port with 9004.
            UI.Get<ComboBox>(work, "comBoxModel").SelectedIndex = 1;
            Assert.Equal("9004", UI.Get<TextBox>(work, "txtBoxTargetPort").Text);
            GroupBox box = UI.Get<GroupBox>(work, "groupBox1");
            // Both target boxes must lie inside groupBox1, and Save must sit below the group box
            // and inside the form.
            Assert.True(box.ClientRectangle.Contains(UI.Get<TextBox>(work, "txtBoxTargetIP").Bounds));
            Assert.True(box.ClientRectangle.Contains(UI.Get<TextBox>(work, "txtBoxTargetPort").Bounds));
            Assert.True(UI.Get<Button>(work, "btnSave").Top > box.Bottom && work.ClientRectangle.Contains(UI.Get<Button>(work, "btnSave").Bounds));
            UI.Get<ComboBox>(work, "comBoxSerial").Text = "/dev/ttyS91";
            UI.Get<TextBox>(work, "txtBoxTargetIP").Text = "127.0.0.1";
            Assert.Equal(new[] { "保存成功" }, UI.Run(() => UI.Click(work, "btnSave_Click")));

            frm_Work again = new frm_Work();
            Assert.Equal("串口转云端(UDP)", UI.Get<ComboBox>(again, "comBoxModel").Text);
            Assert.Equal("/dev/ttyS91", UI.Get<ComboBox>(again, "comBoxSerial").Text);
            Assert.Equal("UDP", UI.Get<TextBox>(again, "txtBoxXieyi").Text);
            Assert.Equal("127.0.0.1", UI.Get<TextBox>(again, "txtBoxTargetIP").Text);
            Assert.Equal("9004", UI.Get<TextBox>(again, "txtBoxTargetPort").Text);
            // The serial port is also read straight from the ini file, under the WorkModel
            // section.
            Assert.Equal("/dev/ttyS91", IniOP.staticReadValue("WorkModel", "serial", Env.Ini));
        }
        finally
        {
            common.DeleteAll();
        }
    }
}
