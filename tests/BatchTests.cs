using System;
using System.IO;
using System.Linq;
using System.Threading;
using Communication;
using StandIn;
using Xunit;

/// <summary>Batch command lists (SendBianryCommand) against the stand-in.</summary>
public class BatchTests
{
    /// <summary>
    /// BATCH, GETSYSLOG, GETEEPROM and SETEEPROM fall back to the program's own folder, so these
    /// run in an application domain that has this test assembly as its program, as a user's
    /// program has one.
    /// </summary>
    static void InProgram(CrossAppDomainDelegate body)
    {
        // The new domain copies this domain's setup, so it loads the test and library assemblies
        // from the same folder.
        AppDomain program = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // Executing the test assembly makes it the new domain's entry assembly, which
            // ScriptFilesInProgram asserts before doing anything else.
            program.ExecuteAssembly(typeof(BatchTests).Assembly.Location);
            program.DoCallBack(body);
        }
        finally
        {
            // Unloading in finally removes the domain even when the body's assertions throw.
            AppDomain.Unload(program);
        }
    }

    /// <summary>
    /// Sends one list and blocks for up to 60 seconds until its end event. It returns that event's
    /// message: "Success", or text naming the line that stopped the list.
    /// </summary>
    static string Run(Link link, params string[] lines)
    {
        string end = null;
        var done = new ManualResetEvent(false);
        // The handler is attached before sending, so an end event raised while SendBianryCommand
        // is still returning is not missed.
        Communications.CommandSendEndEventHandler h = (s, m) => { end = m; done.Set(); };
        link.Comm.CommandSendEndEvent += h;
        link.Comm.SendBianryCommand(lines);
        Assert.True(done.WaitOne(60000), "no CommandSendEnd");
        link.Comm.CommandSendEndEvent -= h;
        return end;
    }

    [Fact]
    public void ListEndsWithSuccessOrNamesTheFailingLineAndASecondListIsRefused()
    {
        using (var link = new Link())
        {
            link.Binary();
            // A bare ECHO and an indented // note must not fail the list. The ECHO text arrives as
            // a message, and TEST 1 reports a tab-led PASS.
            Assert.Equal("Success", Run(link, "TEST 1", "ECHO hello batch", "ECHO", "    // a note"));
            link.WaitMessage(m => m == "hello batch");
            link.WaitMessage(m => m == "\tPASS");

            // FOO 1 is not a command, so the list ends there and its end message names that line.
            // The message log shows the line after "Data=" and a newline.
            string failed = Run(link, "BOOTMODE", "FOO 1", "RESET");
            Assert.Contains("FOO 1", failed);
            link.WaitMessage(m => m.Contains("Data=\nFOO 1"));
            Assert.DoesNotContain((byte)11, link.Monitor.Received);
            // A WAIT with no argument does not end with Success; its end message names the WAIT
            // line.
            Assert.Contains("WAIT", Run(link, "WAIT"));
            // a line that throws ends its list, and the next list runs
            Assert.Contains("Could not find", Run(link, "EEPMAP APL 0 " + Path.Combine(link.Folder, "no-such", "map.csv")));

            string refused = null;
            var refusedAt = new ManualResetEvent(false);
            string first = null;
            var firstDone = new ManualResetEvent(false);
            // One handler tells the two end events apart by order: the first to arrive is the
            // refusal of the second list, and the later one is the end of the running list.
            link.Comm.CommandSendEndEvent += (s, m) =>
            {
                if (refused == null) { refused = m; refusedAt.Set(); }
                else { first = m; firstDone.Set(); }
            };
            // WAIT 800 keeps the first list busy, so the TEST list arrives while it runs and is
            // refused at once. The first list still finishes with Success.
            link.Comm.SendBianryCommand(new[] { "WAIT 800" });
            link.Comm.SendBianryCommand(new[] { "TEST" });
            Assert.True(refusedAt.WaitOne(5000));
            Assert.Equal("Communication method is not supported", refused);
            Assert.True(firstDone.WaitOne(10000));
            Assert.Equal("Success", first);
        }
    }

    [Fact]
    public void ScriptFilesRunNestedScriptsAndWriteAndReadFilesBesideThem()
    {
        InProgram(ScriptFilesInProgram);
    }

    /// <summary>
    /// The scripts below name files relatively, and the assertions show that each name resolves
    /// against the folder of the script that contains it.
    /// </summary>
    static void ScriptFilesInProgram()
    {
        Assert.NotNull(System.Reflection.Assembly.GetEntryAssembly());
        using (var link = new Link())
        {
            link.Binary();
            string sub = Path.Combine(link.Folder, "sub");
            Directory.CreateDirectory(sub);
            File.WriteAllBytes(Path.Combine(sub, "eep-in.bin"), new byte[] { 0xDE, 0xAD, 0xBE, 0xEF });
            // main.txt mixes a two-line block comment, a line comment and an indented comment,
            // none of which may fail. It also reaches the second script through sub/../sub,
            // resolved from main.txt's folder.
            File.WriteAllText(Path.Combine(link.Folder, "main.txt"),
                "/* first script:\n   runs the second */\nECHO main started\n// a line comment\n    // an indented note\nBATCH sub/../sub/second.txt\nECHO main done\n");
            // second.txt uses bare and ./-prefixed names, which land beside second.txt in sub,
            // where the checks below look for them.
            File.WriteAllText(Path.Combine(sub, "second.txt"),
                "GETSYSLOG log.bin\nGETEEPROM ./eep-out.bin\nSETEEPROM eep-in.bin\nCLEARSYSLOG\n");

            Assert.Equal("Success", Run(link, "BATCH " + Path.Combine(link.Folder, "main.txt")));
            link.WaitMessage(m => m == "main done");
            Assert.Empty(link.Messages.Where(m => m.Contains("Invalid") || m.Contains("shlwapi")));
            Assert.Equal(Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)), File.ReadAllBytes(Path.Combine(sub, "log.bin")));
            // GETEEPROM runs before SETEEPROM, so the 1500-byte dump holds the old contents, and
            // after the 4-byte write only the first 4 bytes differ from it.
            byte[] eep = File.ReadAllBytes(Path.Combine(sub, "eep-out.bin"));
            Assert.Equal(1500, eep.Length);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, link.Monitor.MainEeprom.Take(4));
            Assert.Equal(eep.Skip(4), link.Monitor.MainEeprom.Skip(4));
            Assert.Empty(link.Monitor.SysLog);

            // a missing script, or a script with a failing line, fails its BATCH line
            File.WriteAllText(Path.Combine(sub, "bad.txt"), "ECHO bad started\nFOO 1\nECHO bad done\n");
            Assert.Contains("missing.txt", Run(link, "BATCH " + Path.Combine(sub, "missing.txt"), "ECHO after missing"));
            Assert.Contains("bad.txt", Run(link, "BATCH " + Path.Combine(sub, "bad.txt"), "ECHO after bad"));
            // A failed BATCH line ends the outer list too, so neither ECHO after it runs, and the
            // line of bad.txt after FOO 1 never runs.
            Assert.DoesNotContain(link.Messages, m => m.StartsWith("after") || m == "bad done");
        }
    }

    [Fact]
    public void TableCommandsWriteTheirCsvRows()
    {
        using (var link = new Link())
        {
            link.Binary();
            string map = Path.Combine(link.Folder, "map.csv"), grp = Path.Combine(link.Folder, "grp.csv"), dat = Path.Combine(link.Folder, "dat.csv");
            // EEPMAP with a path writes CSV rows to that file. EEPMAP PWR 2 has no path and
            // reports a row as a message instead, which the last wait looks for.
            Assert.Equal("Success", Run(link, "EEPMAP APL 0 " + map, "EEPMAP PWR 2", "USRGRP " + grp, "USRDATA " + dat));
            // Fields are comma-and-space separated fixed-width hex. Map file rows lead with an
            // index that the reported message lacks.
            Assert.Equal(new[] { "001, 08000000, 0100, 0800FFFC", "002, 08001000, 0200, 0801FFFC" }, File.ReadAllLines(map));
            Assert.Equal(new[] { "000, 0004, 0001, 0002, 0008, 0010, 0011, 0000, 0001", "001, 0002, 0003, 0004, 0008, 0012, 0013, 0001, 0000" }, File.ReadAllLines(grp));
            // Only line index 1 of dat.csv is checked field by field.
            Assert.Equal(3, File.ReadAllLines(dat).Length);
            Assert.Equal("0001, 0002, 0002, 0004, 0001", File.ReadAllLines(dat)[1]);
            link.WaitMessage(m => m == "08001000, 0200, 0801FFFC");
        }
    }

    [Fact]
    public void EveryDeviceCommandReachesTheStandIn()
    {
        using (var link = new Link())
        {
            link.Binary();
            Assert.Equal("Success", Run(link,
                "SETTIMEOUT 800 5000",
                "APPSTEST 0x0102 7 0x10",
                "DEBUG ENABLE",
                "TEST 2",
                "DEBUG DISABLE",
                "CTRLDBG 1 0x10 ENABLE DISABLE 3",
                "DBGMSG APL 0x5",
                "DBGMSG PWR 3 0x123456",
                "DBGMSG SCA 7",
                "MACADDR WRITE 0x001122334455",
                "MACADDR READ",
                "STARTNETUP 127.0.0.1/firm",
                "SYSMEMBOOT",
                "BOOTMODE",
                "RESET",
                "I2CWRITE PORT1 0xA0 BIT16 0x100 0x11 0x22",
                "I2CREAD PORT1 0xA0 BIT16 0x100 2",
                "I2CDEVCHK PORT2",
                "USEROPE 4 0x21",
                "EXIT 2"));
            link.WaitMessage(m => m == "Change Timeout [NORMAL] => 800, [LONG] => 5000");
            // APPSTEST values mix hex and decimal: 0x0102, 7 and 0x10 arrive as 258, 7 and 16.
            Assert.Equal(new[] { 0x0102, 7, 0x10 }, link.Monitor.UserCommands.Single());
            link.WaitMessage(m => m.StartsWith("デバッグ: コマンド 0x00"));
            // DEBUG ENABLE is later followed by DEBUG DISABLE, so the final state is disabled.
            Assert.False(link.Monitor.DebugEnabled);
            Assert.Equal(new byte[] { 1, 0x10, 0, 0, 0, 1, 0, 3 }, link.Monitor.DebugControl);
            Assert.Equal(5u, link.Monitor.DebugPatterns[0]);
            // DBGMSG PWR 3 0x123456 yields 0x12345603, the second value shifted up 8 bits with 3
            // in the low byte. APL and SCA keep their single value as given.
            Assert.Equal(0x12345603u, link.Monitor.DebugPatterns[1]);
            Assert.Equal(7u, link.Monitor.DebugPatterns[2]);
            Assert.Equal(0x001122334455ul, link.Monitor.MacAddress);
            link.WaitMessage(m => m == "MAC ADDRESS : 001122334455");
            Assert.Equal("127.0.0.1/firm", link.Monitor.NetUpdateServer);
            link.WaitMessage(m => m == "BootUp Loader");
            Assert.Equal(0x55, link.Monitor.BootMode);
            // I2CREAD reports the bytes 0x11 and 0x22 that the I2CWRITE line sent to the same
            // port, address and offset.
            link.WaitMessage(m => m == "Read Data: 11-22");
            Assert.Contains((byte)37, link.Monitor.Received);
            Assert.Equal(new byte[] { 4, 0x21 }, link.Monitor.UserOperations.Single());
            Assert.Equal(2, link.Monitor.ExitedBinaryMode);

            // PORT3 and a zero timeout each fail their list, and a later valid list still
            // succeeds.
            Assert.NotEqual("Success", Run(link, "I2CDEVCHK PORT3"));
            Assert.NotEqual("Success", Run(link, "SETTIMEOUT 0"));
            Assert.Equal("Success", Run(link, "I2CDEVCHK PORT1"));
        }
    }

    [Fact]
    public void NumbersInCommandsAreDecimalOrLowercaseHex()
    {
        var comm = new Communications();
        // getStringToNumber accepts decimal or a lowercase 0x prefix. "0X1F" and "-5" both give 0
        // rather than throwing.
        Assert.Equal(31ul, comm.getStringToNumber("0x1F"));
        Assert.Equal(31ul, comm.getStringToNumber("31"));
        Assert.Equal(0ul, comm.getStringToNumber("0X1F"));
        Assert.Equal(0ul, comm.getStringToNumber("-5"));
        // The plain constructor already fills lstBatch, so USEROPE is registered without any
        // connection.
        Assert.Contains(comm.lstBatch, b => b.BatchCmdName == "USEROPE");
    }
}
