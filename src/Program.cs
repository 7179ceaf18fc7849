/*
 * Splits the tab-separated lines of an input log into two output files by region. Main checks the
 * arguments through CheckArgs, deletes any existing outputs, and then reads the input line by
 * line. Only lines whose first field is "90" are kept. Those whose second field is four characters
 * starting with "3" go to the Canada file, and every other kept line goes to the US file. Errors
 * print a message and set exit code 1.
 */
using System;
using System.IO;

namespace ExtractPayrollFromTlogT
{
    class Program
    {
        #region Main Function
        static void Main(string[] args)
        {
            // Printed when CheckArgs rejects the arguments; the exit code is left at 0 in that
            // case.
            string syntax = @"   ***************************
   * ExtractPayrollFromTlogT *
   *      By Pat Example     *
   ***************************

   This program extracts Payroll data from a Trovato Tlog and writes it to
   a specified file.

   Syntax:
   ExtractPayrollFromTlogT [Path\SourceFileName] [USA Path\TargetFileName]
   [Canada Path\TargetFileName]

   Example:
   ExtractPayrollFromTlogT E:\Poll\Upload\IPLogsT E:\Poll\Interface\HR\
   payrollUS.txt E:\Poll\Interface\HR\payrollCA.txt

   This example will take the IPLogsT file, pull all USA and Canada Payroll
   data out of it, and save the results to payrollUS.txt and payrollCA.txt,
   respectively.

";
            // CheckArgs passes only for exactly three arguments, so indexes 0 to 2 below are
            // always in range.
            if (CheckArgs(args))
            {
                string inFile = args[0];
                string outFileUS = args[1];
                string outFileCA = args[2];

                //files
                if (!File.Exists(inFile))
                {
                    System.Console.WriteLine("Cannot find input file.");
                    // A nonzero exit code lets a calling script detect the failure; returning here
                    // leaves any existing output files untouched.
                    Environment.ExitCode = 1;
                    return;
                }
                //make sure output files are empty
                try
                {
                    // Deleting first matters because the loop below appends to an existing file,
                    // so output left from an earlier run would keep its old lines with the new
                    // ones added after them.
                    if (File.Exists(outFileUS))
                    {
                        File.Delete(outFileUS);
                    }
                }
                catch (Exception errEx)
                {
                    System.Console.WriteLine("Error creating US output file.");
                    System.Console.WriteLine(errEx.Message);
                    Environment.ExitCode = 1;
                    return;
                }
                try
                {
                    if (File.Exists(outFileCA))
                    {
                        File.Delete(outFileCA);
                    }
                }
                catch (Exception errEx)
                {
                    System.Console.WriteLine("Error creating CA output file.");
                    System.Console.WriteLine(errEx.Message);
                    Environment.ExitCode = 1;
                    return;
                }
                //read input file
                try
                {
                    using (StreamReader objRdr = new StreamReader(inFile))
                    {
                        string strLine;
                        while ((strLine = objRdr.ReadLine()) != null)
                        {
                            if (strLine != null && strLine != "")
                            {
                                // A line with no tab gives a single field holding the whole line;
                                // a "90" line without a second field makes fields[1] throw, and
                                // the outer catch reports it with exit code 1.
                                string[] fields = strLine.Split("\t".ToCharArray());
                                if (fields[0] == "90")
                                {
                                    // For example, a second field of "3012" sends the line to the
                                    // Canada file, while "301" (three characters) or "1012" sends
                                    // it to the US file.
                                    if (fields[1].Length == 4 && fields[1].Substring(0, 1) == "3")
                                    {
                                        // The first matching line creates the file and later ones
                                        // append to it; each line opens and closes its own writer,
                                        // so every line is on disk before the next is read.
                                        if (!File.Exists(outFileCA))
                                        {
                                            using (StreamWriter objWriter = File.CreateText(outFileCA))
                                            {
                                                objWriter.WriteLine(strLine);
                                            }
                                        }
                                        else
                                        {
                                            using (StreamWriter objWriter = File.AppendText(outFileCA))
                                            {
                                                objWriter.WriteLine(strLine);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!File.Exists(outFileUS))
                                        {
                                            using (StreamWriter objWriter = File.CreateText(outFileUS))
                                            {
                                                objWriter.WriteLine(strLine);
                                            }
                                        }
                                        else
                                        {
                                            using (StreamWriter objWriter = File.AppendText(outFileUS))
                                            {
                                                objWriter.WriteLine(strLine);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // If no line matched a region, its file was never created; creating an empty
                    // one here means a successful run always leaves both outputs in place.
                    if (!File.Exists(outFileUS))
                    {
                        using (File.CreateText(outFileUS)) { }
                    }
                    if (!File.Exists(outFileCA))
                    {
                        using (File.CreateText(outFileCA)) { }
                    }
                }
                catch (Exception errEx)
                {
                    System.Console.WriteLine("Error creating output files.");
                    System.Console.WriteLine(errEx.Message);
                    // No return is needed since nothing follows; outputs written before the error
                    // stay as they are.
                    Environment.ExitCode = 1;
                }                
            }
            else
            {
                // Shown for a help request, no arguments, or a wrong argument count.
                System.Console.WriteLine(syntax);
            }
        }
        #endregion
        #region CheckArgs Function
        //checks if we have the correct args
        public static bool CheckArgs(string[] args)
        {
            //if there are no args, or the first arg is ?,/?,help,/help
            if (args.Length == 0 || args[0] == "?" || args[0] == "/?" || args[0] == "help" || args[0] == "/help")
            {
                //no good
                return false;
            }
            // GetUpperBound(0) is the length minus one, so 2 means exactly three arguments; with
            // two arguments it gives 1 and the check fails.
            if (args.GetUpperBound(0) != 2)
            {
                return false;
            }
            //all's well that ends well
            return true;
        }
        #endregion
    }
}
