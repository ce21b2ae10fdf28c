#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Describes a control read as one grouped input, identified by its HID number.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class HidGroupedControl : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "groupedcontrol";

      /// <summary>
      /// Member 'hid'
      /// </summary>
      private uint m_hid;

      /// <summary>
      /// Initializes a new instance of the <see cref="HidGroupedControl"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public HidGroupedControl(Base parent) : base(parent) {}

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
      /// Read-only here. The value is set only when the node is persisted from the file.
      /// </summary>
      public uint Hid
      {
         get
         {
            return m_hid;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static HidGroupedControl CreateNode(Base parent)
      {
         return new HidGroupedControl(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The HID number is stored under the attribute "groupedcontrol", the tag name itself.
         stream.Persist(this, StaticTag, ref m_hid);
      }

   }

}

#pragma warning restore 1591
