#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Top-left corner inside the active image from which a highlight is copied. Together with
   /// ActiveSize it gives the source rectangle.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ActiveFromPos : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "frompos";

      /// <summary>
      /// Member 'x'
      /// </summary>
      private int m_x;

      /// <summary>
      /// Member 'y'
      /// </summary>
      private int m_y;

      /// <summary>
      /// Initializes a new instance of the <see cref="ActiveFromPos"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ActiveFromPos(Base parent) : base(parent) {}

      /// <summary>
      /// Gets the node tag.
      /// </summary>
      public override string Tag
      {
         get
         {
            return StaticTag;
         }
      }
      /// <summary>
      /// Read-only here. The value is filled only by Persist.
      /// </summary>
      public int PosX
      {
         get
         {
            return m_x;
         }
      }
      public int PosY
      {
         get
         {
            return m_y;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static ActiveFromPos CreateNode(Base parent)
      {
         return new ActiveFromPos(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // Uses the same "x" and "y" names as ActivePos. The two are told apart only by their
         // tags.
         stream.Persist(this, "x", ref m_x);
         stream.Persist(this, "y", ref m_y);
      }

   }

}

#pragma warning restore 1591
