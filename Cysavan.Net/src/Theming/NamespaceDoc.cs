namespace Cysavan.Net.Theming {
  /// <summary>
  /// <para>Cysavan.Net.Theming is a namespace for Cysavan.Net control theming support.</para>
  /// <para>Cysavan.Net control theming system consists of the following control theming renderers:</para>
  /// <para><list type="bullet">
  /// <item><description><see cref="RoundButtonRenderer"/> is an IRoundButtonRenderer.</description></item>
  /// </list></para>
  /// </summary>
  internal class NamespaceDoc {
  }
}
