/*
 * Packs the readable data tables into the encrypted resources the game loads at start.
 * Usage: TablePacker <source folder> <output folder>
 * Every <source>/DataNN.txt becomes <output>/DataNN.bytes, written with the game's EncryptedWriter.
 * A source holds one value per line, in the order the table's loader reads them:
 *   i <int>        ReadInt / ReadObscuredInt
 *   f <float>      ReadFloat / ReadObscuredFloat (invariant culture, e.g. 0.25)
 *   s <text>       ReadString: the rest of the line after "s ", verbatim; a line "s" alone is the empty string
 *   b <bool>       ReadBool: true or false
 *   e <Type>.<Member>   ReadEnum<T>: the member's value; Type is the enum's name as written in C#,
 *                  nested types with a dot (e.g. MonsterDatabase.MonsterId.Goblin) or by its own name
 *                  when that is unique in the game (e.g. eElements.Phoenix)
 * Lines starting with # are comments; blank lines are ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

public static class Program
{
	static Dictionary<string, List<Type>> sEnums;

	public static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: TablePacker <source folder> <output folder>");
			return 2;
		}
		Directory.CreateDirectory(args[1]);
		foreach (string source in Directory.GetFiles(args[0], "Data*.txt").OrderBy(f => f))
		{
			string target = Path.Combine(args[1], Path.GetFileNameWithoutExtension(source) + ".bytes");
			try
			{
				Pack(source, target);
			}
			catch (FormatException e)
			{
				Console.Error.WriteLine(e.Message);
				if (File.Exists(target)) File.Delete(target);
				return 1;
			}
		}
		return 0;
	}

	static void Pack(string source, string target)
	{
		string[] lines = File.ReadAllLines(source);
		using (EncryptedWriter writer = new EncryptedWriter(target))
		{
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n].TrimStart();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string kind = line.Split(' ')[0];
				string value = line.Length > kind.Length ? line.Substring(kind.Length + 1) : string.Empty;
				string where = source + ":" + (n + 1) + ": ";
				switch (kind)
				{
					case "i":
						int i;
						if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) throw new FormatException(where + "not an int: " + value);
						writer.Write(i);
						break;
					case "f":
						float f;
						if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new FormatException(where + "not a float: " + value);
						writer.Write(f);
						break;
					case "s":
						writer.WriteString(value);
						break;
					case "b":
						bool b;
						if (!bool.TryParse(value, out b)) throw new FormatException(where + "not a bool: " + value);
						writer.Write(b);
						break;
					case "e":
						writer.Write(ParseEnum(value, where));
						break;
					default:
						throw new FormatException(where + "unknown value type '" + kind + "'");
				}
			}
		}
	}

	static Enum ParseEnum(string value, string where)
	{
		if (sEnums == null)
		{
			sEnums = new Dictionary<string, List<Type>>();
			foreach (Type t in typeof(EncryptedWriter).Assembly.GetTypes().Where(t => t.IsEnum))
			{
				// by the name as written in C# (Outer.Inner) and by the enum's own name
				foreach (string key in new[] { t.FullName.Replace('+', '.'), t.Name }.Distinct())
				{
					if (!sEnums.ContainsKey(key)) sEnums[key] = new List<Type>();
					sEnums[key].Add(t);
				}
			}
		}
		int dot = value.LastIndexOf('.');
		string typeName = dot > 0 ? value.Substring(0, dot) : string.Empty;
		string member = value.Substring(dot + 1);
		List<Type> types;
		if (!sEnums.TryGetValue(typeName, out types)) throw new FormatException(where + "unknown enum type '" + typeName + "'");
		if (types.Count > 1) throw new FormatException(where + "enum name '" + typeName + "' is ambiguous, write its outer class too");
		if (!Enum.GetNames(types[0]).Contains(member)) throw new FormatException(where + "'" + member + "' is not a member of " + typeName);
		return (Enum)Enum.Parse(types[0], member);
	}
}
