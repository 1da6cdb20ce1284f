namespace Cysavan.Net.Formats
{
  /// <summary>
  /// Класс для отображения xml-справки для пространства имен CysavanGridDemo.Formats
  /// </summary>
	class NamespaceDoc
	{
	}
}
