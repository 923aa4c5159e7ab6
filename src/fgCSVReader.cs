using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class fgCSVReader
{
    // Call this function to read in a CSV file and assign it to the delegate provided
    public delegate void ReadLineDelegate(int line_index, List<string> line);
    public static void LoadFromFile(string file_name, ReadLineDelegate line_reader)
    {
        LoadFromString(File.ReadAllText(file_name), line_reader);
    }

    public static void LoadFromString(string file_contents, ReadLineDelegate line_reader)
    {
        int content_length = file_contents.Length;  // avoiding length property getter within loop for speed
        int index = 0;
        List<string> current_line = new List<string>();  // if you're doing something speed critical you'll want to make this member static and reused.
        int line_counter = 0;
        StringBuilder builder = new StringBuilder(string.Empty);  // if you're doing something speed critical you'll want to make this member static and reused.
        bool within_quotes = false;

        while (index < content_length)
        {
            // Works one character at a time with a small state machine, where quotes turn comma
            // and newline handling on or off.
            char c = file_contents[index++];
            switch (c)
            {
                case '"':

                    if (!within_quotes)
                        within_quotes = true;   // quote is first char of value
                    else
                    {
                        // quote is not the first, but we are within quotes. Check if the next character after the quote is a quote
                        if (index == content_length)   // handle case of quote being last part of a file
                        {
                            within_quotes = false;
                            // A closing quote at the very end of the input is handled like a
                            // newline so the last field and row are emitted.
                            goto case '\n';  // evaluated as a new line in next line
                        }

                        // A doubled quote inside a quoted field is an escaped literal quote.
                        if ((file_contents[index] == '"')) // next index is a quote, therefore we have a quote inside a quote
                        {
                            builder.Append("\"");
                            index++; // Skip the second quote.
                        }
                        else
                            within_quotes = false;	// we have reached the end of a quote based value
                    }
                    break;
                case '\r':
                    // Carriage returns are always dropped, even inside quotes, so CRLF and LF
                    // files give the same rows.
                    break;
                case ',':
                case '\n':

                    if (within_quotes)
                    {
                        builder.Append(c);
                    }
                    else
                    {
                        current_line.Add(builder.ToString());
                        builder.Length = 0;

                        // A comma that is the last character also ends the row, after an empty
                        // last field.
                        if (c == '\n' || index == content_length)
                        {
                            if (c == ',')
                                current_line.Add(string.Empty);
                            line_reader(line_counter++, current_line);
                            current_line.Clear();
                        }
                    }

                    break;
                default:
                    builder.Append(c);
                    break;
            }
        }

        // last line without a trailing line break
        if (builder.Length > 0 || current_line.Count > 0)
        {
            current_line.Add(builder.ToString());
            line_reader(line_counter++, current_line);
            current_line.Clear();
        }
    }
}
