/*
 * Holds one grid renderer and one round-button renderer, both required at construction, and
 * exposes them through read-only virtual properties. Clone builds a new instance from a clone of
 * each renderer instead of sharing the two held here.
 */
#region Using Directives

using System;

#endregion

namespace Cysavan.Net.Theming
{
   /// <summary>
   /// Offers properties for all renderers of the framework.
   /// </summary>
   public class ThemeRenderer : IThemeRenderer
   {
      #region Fields (2) 

      private readonly IRoundButtonRenderer _roundButtonRenderer;
      private readonly IGridRenderer _gridRenderer;

      #endregion Fields 

      #region Constructors (1) 

      /// <summary>
      /// Internal, so only this assembly can put a theme renderer together; a null argument throws
      /// before either field is set.
      /// </summary>
      internal ThemeRenderer( IGridRenderer gridRenderer, IRoundButtonRenderer roundButtonRenderer )
      {
         if( gridRenderer == null )
         {
            throw new ArgumentNullException( nameof( gridRenderer ) );
         }
         if( roundButtonRenderer == null )
         {
            throw new ArgumentNullException( nameof( roundButtonRenderer ) );
         }

         _gridRenderer = gridRenderer;
         _roundButtonRenderer = roundButtonRenderer;
      }

      #endregion Constructors 

      #region Properties (2) 

      public virtual IGridRenderer GridRenderer
      {
         get
         {
            return _gridRenderer;
         }
      }

      public virtual IRoundButtonRenderer RoundButtonRenderer
      {
         get
         {
            return _roundButtonRenderer;
         }
      }

      #endregion Properties 

      #region Methods (1) 

      // Public Methods (1) 

      public IThemeRenderer Clone()
      {
         // How deep the copy goes is up to each renderer's own Clone.
         return new ThemeRenderer( _gridRenderer.Clone(), _roundButtonRenderer.Clone() );
      }

      #endregion Methods 
   }
}
