#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Width and height shared by the drawn rectangle and the rectangle it is copied from.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ActiveSize : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "size";

      /// <summary>
      /// Member 'width'
      /// </summary>
      private int m_width;

      /// <summary>
      /// Member 'height'
      /// </summary>
      private int m_height;

      /// <summary>
      /// Initializes a new instance of the <see cref="ActiveSize"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ActiveSize(Base parent) : base(parent) {}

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
      public int Width
      {
         get
         {
            return m_width;
         }
      }
      public int Height
      {
         get
         {
            return m_height;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static ActiveSize CreateNode(Base parent)
      {
         return new ActiveSize(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // Stored as int attributes named "width" and "height". The names must match the schema
         // file.
         stream.Persist(this, "width", ref m_width);
         stream.Persist(this, "height", ref m_height);
      }

   }

}

#pragma warning restore 1591
