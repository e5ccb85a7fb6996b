/*
 * Tests the virtual serial-pair form and the C_ComPort wrapper against port names the operating
 * system really lists. Create fills the two name boxes of frm_ViraulSerial, calls one of its
 * private handlers inside UI.Run and joins the texts of any message boxes shown, so "" means the
 * handler finished without a message. The pair tests share the static common.dtCom table and the
 * system port list, so they clean up with common.DeleteAll in finally. The last test opens one end
 * of a pair through C_ComPort and drives the other end with a plain SerialPort.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using DTUTool;
using Xunit;

public class SerialTests
{
    /// <summary>
    /// handler defaults to the create handler; passing btnDelete_Click reuses the same box filling,
    /// with com2 left empty.
    /// </summary>
    static string Create(frm_ViraulSerial form, string com1, string com2, string handler = "btnCreate_Click")
    {
        UI.Get<TextBox>(form, "txtBoxCom1").Text = com1;
        UI.Get<TextBox>(form, "txtBoxCom2").Text = com2;
        return string.Join("", UI.Run(() => UI.Click(form, handler)));
    }

    [Fact]
    public void J9_VirtualPairsAreCreatedListedAndDeleted()
    {
        frm_ViraulSerial form = new frm_ViraulSerial();
        try
        {
            Assert.Equal("", Create(form, "/dev/ttyS92", "/dev/ttyS93"));
            Assert.Equal("", Create(form, "/dev/ttyS94", "/dev/ttyS95"));
            // Assert.Subset takes the superset first, so this checks that all four new names
            // appear among the system's ports.
            Assert.Subset(new System.Collections.Generic.HashSet<string>(SerialPort.GetPortNames()), new System.Collections.Generic.HashSet<string> { "/dev/ttyS92", "/dev/ttyS93", "/dev/ttyS94", "/dev/ttyS95" });
            // dtCom gains one row per created pair, so two creates give two rows.
            Assert.Equal(2, common.dtCom.Rows.Count);

            // Deleting by the first name of a pair removes its partner too, and the remaining
            // pair's row moves up to index 0.
            Assert.Equal("", Create(form, "/dev/ttyS92", "", "btnDelete_Click"));
            Assert.DoesNotContain("/dev/ttyS93", SerialPort.GetPortNames());
            Assert.Equal("/dev/ttyS94", common.dtCom.Rows[0][0]);

            Assert.True(common.DeleteAll());
            Assert.DoesNotContain("/dev/ttyS95", SerialPort.GetPortNames());
        }
        finally
        {
            common.DeleteAll();
            // dtCom is static, so it is cleared here for the next test, which expects zero rows.
            common.dtCom.Clear();
        }
    }

    [Fact]
    public void J9_EmptyNameOrFailedCallSaysSo()
    {
        frm_ViraulSerial form = new frm_ViraulSerial();
        // A name of only whitespace counts as empty.
        Assert.Equal("串口名不能为空", Create(form, "/dev/ttyS92", " "));
        Assert.Equal("创建虚拟串口失败", Create(form, "/dev/ttyS92", "/dev/null"));
        // Deleting a pair that was never created reports failure, and none of the three calls adds
        // a row.
        Assert.Equal("删除虚拟串口失败", Create(form, "/dev/ttyS92", "", "btnDelete_Click"));
        Assert.Equal(0, common.dtCom.Rows.Count);
    }

    [Fact]
    public void ComPortReadsIntoByteListWritesToTheFarEndAndRefusesAMissingPort()
    {
        C_ComPort.InitComPort(new ComPortInfo { PortName = "/dev/ttyS99" });
        Assert.False(C_ComPort.OpenCom());
        Assert.Contains("不存在", C_ComPort.ErrMsg);

        Assert.True(common.CreatePair("/dev/ttyS90", "/dev/ttyS91"));
        SerialPort far = new SerialPort("/dev/ttyS91") { ReadTimeout = 5000 };
        try
        {
            C_ComPort.InitComPort(new ComPortInfo { PortName = "/dev/ttyS90" });
            Assert.True(C_ComPort.OpenCom(), C_ComPort.ErrMsg);
            Assert.True(C_ComPort.IsOpenCom);
            far.Open();
            far.Write("hello");
            // Received bytes are queued by background work, so this pumps events while waiting;
            // the whole "hello" is expected as one byte[] item.
            Assert.True(UI.WaitFor(() => C_ComPort.ByteList.Count > 0));
            Assert.Equal("hello", Encoding.ASCII.GetString((byte[])C_ComPort.ByteList.Dequeue()));

            // The count of 5 sends only the first five bytes of "world!", so the far end reads
            // "world".
            C_ComPort.ComSetData(Encoding.ASCII.GetBytes("world!"), 5);
            byte[] buf = new byte[16];
            Assert.Equal("world", Encoding.ASCII.GetString(buf, 0, far.Read(buf, 0, buf.Length)));
            C_ComPort.ColseCom();
            Assert.False(C_ComPort.IsOpenCom);
        }
        finally
        {
            far.Close();
            common.DeleteAll();
        }
    }
}
