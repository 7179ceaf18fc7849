/*
 * Tests the payroll extractor end to end: each test writes a log into its own temporary folder,
 * calls the program's entry point with argument arrays, and checks the printed text, the exit code
 * and the two output files. Dispose deletes the folder and resets the exit code, which is
 * process-wide and would otherwise carry a failure into later tests.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ExtractPayrollFromTlogT.Tests
{
    /// <summary>
    /// Starts the program's Main with its command-line arguments, on logs written to a temporary folder.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Environment.ExitCode = 0;
            Directory.Delete(dir, true);
        }

        string InDir(string name)
        {
            return Path.Combine(dir, name);
        }

        string Log(params string[] lines)
        {
            File.WriteAllLines(InDir("log.txt"), lines);
            return InDir("log.txt");
        }

        // Runs the program's entry point and returns what it printed; its exit code is left in Environment.ExitCode.
        string Run(params string[] args)
        {
            Environment.ExitCode = 0;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The args array is wrapped in an object array so that Main receives it as its one
                // string[] parameter, rather than as separate arguments.
                Assembly.Load("ExtractPayrollFromTlogT").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally, so an exception thrown by Main does not leave later console
                // output captured.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void SplitsPayrollRecordsAndReplacesOldOutput()
        {
            // The expectations show the split. "90\t3012\tCA" must go to ca.txt, but
            // "90\t30123\tUS two" goes to us.txt even though its code starts with 3012. The "10"
            // record and the blank line appear in neither file.
            string log = Log("90\t3012\tCA", "10\t1001\tsale", "", "90\t1001\tUS one", "90\t30123\tUS two");
            // The second pass finds both output files already present and expects the same
            // content, so they must be replaced, not appended to.
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal("", Run(log, InDir("us.txt"), InDir("ca.txt")));
                Assert.Equal(0, Environment.ExitCode);
                Assert.Equal(new[] { "90\t1001\tUS one", "90\t30123\tUS two" }, File.ReadAllLines(InDir("us.txt")));
                Assert.Equal(new[] { "90\t3012\tCA" }, File.ReadAllLines(InDir("ca.txt")));
            }
        }

        [Fact]
        public void LogWithoutPayrollGivesBothFilesEmpty()
        {
            Run(Log("10\t3012\tsale"), InDir("us.txt"), InDir("ca.txt"));
            Assert.Equal("", File.ReadAllText(InDir("us.txt")));
            Assert.Equal("", File.ReadAllText(InDir("ca.txt")));
        }

        [Fact]
        public void WrongArgumentsPrintUsageAndWriteNothing()
        {
            string log = Log("90\t1001\tUS");
            // Three cases: no arguments, "/?", and one argument short.
            foreach (string[] args in new[] { new string[0], new[] { "/?" }, new[] { log, InDir("us.txt") } })
            {
                Assert.Contains("Syntax:", Run(args));
            }
            // Only the log remains, which proves no output file was created.
            Assert.Equal(new[] { log }, Directory.GetFiles(dir));
        }

        [Fact]
        public void ErrorsArePrintedAndFailTheRun()
        {
            Assert.Contains("Cannot find input file.", Run(InDir("none.txt"), InDir("us.txt"), InDir("ca.txt")));
            Assert.Equal(1, Environment.ExitCode);
            string usInMissingFolder = Path.Combine(dir, "missing", "us.txt");
            Assert.Contains("Error creating output files.", Run(Log("90\t1001\tUS"), usInMissingFolder, InDir("ca.txt")));
            Assert.Equal(1, Environment.ExitCode);
        }
    }
}
