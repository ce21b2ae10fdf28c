#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Position where an active graphic is drawn on the picture. It pairs with ActiveSize to form
   /// the target rectangle.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ActivePos : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "pos";

      /// <summary>
      /// Member 'x'
      /// </summary>
      private int m_x;

      /// <summary>
      /// Member 'y'
      /// </summary>
      private int m_y;

      /// <summary>
      /// Initializes a new instance of the <see cref="ActivePos"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ActivePos(Base parent) : base(parent) {}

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
      public static ActivePos CreateNode(Base parent)
      {
         return new ActivePos(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The attributes "x" and "y" are plain names and are not prefixed with the tag, unlike
         // the single-value nodes.
         stream.Persist(this, "x", ref m_x);
         stream.Persist(this, "y", ref m_y);
      }

   }

}

#pragma warning restore 1591
