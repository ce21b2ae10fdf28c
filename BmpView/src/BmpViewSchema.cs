/*
 * Builds one shared schema for the view's node tree from two parts: a validator read from a named
 * resource of this assembly, and a registration callback that maps each tag string to the factory
 * for its node class. Instance hands out that single object as ISchema, and the private
 * constructor keeps the class from being instantiated.
 */
#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using BraveRia;
using BraveRia.Validator;
using BraveRia.Schema;

#endregion

namespace BmpView
{
   /// <summary>
   /// Class BmpViewSchema.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class BmpViewSchema
   {

      /// <summary>
      /// Static readonly, so it is built once during type initialization and every caller of
      /// Instance shares it.
      /// </summary>
      private static readonly QuickerSchema ViewSchema = new QuickerSchema(new ValidatorInContext(Assembly.GetExecutingAssembly(), "Schema_BmpView.pr0"), RegisterNodes);

   /// <summary>
   /// Prevents a default instance of the <see cref="BmpViewSchema"/> class from being created.
   /// </summary>
   private BmpViewSchema()
   {
   }

   /// <summary>
   /// Gets the instance.
   /// </summary>
   /// <value>The instance.</value>
   public static ISchema Instance
   {
      get
      {
         return ViewSchema;
      }
   }


   /// <summary>
   /// Registers the nodes.
   /// </summary>
   /// <param name="sc">The sc.</param>
   private static void RegisterNodes(QuickerSchema sc)
   {
      // Each call pairs a class's StaticTag with its CreateNode, which builds that node under the
      // given parent; the nineteen tags registered here are all distinct strings.
      sc.Register(Controller.StaticTag, Controller.CreateNode);
      sc.Register(Controls.StaticTag, Controls.CreateNode);
      sc.Register(HidButton.StaticTag, HidButton.CreateNode);
      sc.Register(ActiveGraphics.StaticTag, ActiveGraphics.CreateNode);
      sc.Register(ActivePos.StaticTag, ActivePos.CreateNode);
      sc.Register(ActiveSize.StaticTag, ActiveSize.CreateNode);
      sc.Register(ActiveFromPos.StaticTag, ActiveFromPos.CreateNode);
      sc.Register(HidAxis.StaticTag, HidAxis.CreateNode);
      sc.Register(HidGroupedControl.StaticTag, HidGroupedControl.CreateNode);
      sc.Register(Images.StaticTag, Images.CreateNode);
      sc.Register(StaticImage.StaticTag, StaticImage.CreateNode);
      sc.Register(ActiveImage.StaticTag, ActiveImage.CreateNode);
      sc.Register(ChangeView.StaticTag, ChangeView.CreateNode);
      sc.Register(ViewButton.StaticTag, ViewButton.CreateNode);
      sc.Register(Id.StaticTag, Id.CreateNode);
      sc.Register(Default.StaticTag, Default.CreateNode);
      sc.Register(Over.StaticTag, Over.CreateNode);
      sc.Register(Pressed.StaticTag, Pressed.CreateNode);
      sc.Register(Anchor.StaticTag, Anchor.CreateNode);
   }
}

}

#pragma warning restore 1591
