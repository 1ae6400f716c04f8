/*
 * An update item with one extra integer field; the factory returns this subtype.
 */
namespace Audio;

public class ExtendedUpdateItem : UpdateItem
{
	public int ExtraCode;
}
