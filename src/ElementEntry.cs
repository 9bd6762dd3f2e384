/*
 * Holds an element and its strength as an obscured float, converted from a percentage on creation
 * and saved or loaded as the plain float, element first.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ElementEntry
{
	public eElements Element;
	public ObscuredFloat Strength;

	public ElementEntry(eElements _element, int _strength)
	{
		Element = _element;
		Strength = GameUtils.PercentToFloatClamped(_strength);
	}

	public ElementEntry(EncryptedReader _reader)
	{
		Element = _reader.ReadEnum<eElements>();
		// The saved value is already converted, so it skips the percent conversion.
		Strength = _reader.ReadFloat();
	}

	public bool HasElement() { return Element != eElements.Neutral; }

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Element);
		_writer.Write((float)Strength);
	}
}
