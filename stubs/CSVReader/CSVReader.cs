// Stand-in for the CSVReader helper that splits a CSV text into a grid of cells.
using System.Collections.Generic;
using System.Text;

public class CSVReader
{
	/// <summary>
	/// The cells of the text as [column, row]. Lines end with \n or \r\n (a last line break ends the
	/// last line, it does not start another); cells are split at commas; a cell in double quotes may
	/// hold commas, line breaks and doubled quotes ("" for "). The grid is one column wider and one
	/// row longer than the text, and cells a line doesn't have are null, so a loader reading rows
	/// up to GetUpperBound(1) reads every line of the text.
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText)
	{
		List<List<string>> lines = splitLines(csvText);
		int width = 0;
		for (int i = 0; i < lines.Count; i++)
		{
			if (lines[i].Count > width)
			{
				width = lines[i].Count;
			}
		}

		string[,] outputGrid = new string[width + 1, lines.Count + 1];
		for (int y = 0; y < lines.Count; y++)
		{
			List<string> row = lines[y];
			for (int x = 0; x < row.Count; x++)
			{
				outputGrid[x, y] = row[x];
			}
		}
		return outputGrid;
	}

	static List<List<string>> splitLines(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		bool lineHasContent = false;
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (inQuotes)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						i += 2;
						continue;
					}
					inQuotes = false;
				}
				else if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					// A line break inside quotes is kept as \n.
				}
				else
				{
					cell.Append(c);
				}
				i++;
				continue;
			}

			if (c == '"' && cell.Length == 0)
			{
				inQuotes = true;
				lineHasContent = true;
			}
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
				lineHasContent = true;
			}
			else if (c == '\n' || (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n'))
			{
				row.Add(cell.ToString());
				lines.Add(row);
				row = new List<string>();
				cell.Length = 0;
				lineHasContent = false;
				if (c == '\r')
				{
					i++;
				}
			}
			else
			{
				cell.Append(c);
				lineHasContent = true;
			}
			i++;
		}
		if (lineHasContent || cell.Length > 0)
		{
			row.Add(cell.ToString());
			lines.Add(row);
		}
		return lines;
	}
}
