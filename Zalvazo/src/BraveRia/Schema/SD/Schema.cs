/*
 * Builds the single schema for the SD node set and exposes it through Instance. A static
 * constructor creates a QuickerSchema from a validator tied to this assembly and the name
 * schema_sd.pr0. It also passes RegisterNodes as the callback that fills the schema's table.
 * RegisterNodes pairs each node type's StaticTag with its CreateNode factory wrapped in a
 * CreateHandler, forty types in all, so that a tag name can be turned into a new node under a
 * parent. The pattern matches the print schema, except that here an explicit static constructor
 * does the setup.
 */
using System;
using System.Reflection;

namespace BraveRia.Schema.SD {
	/// <summary>
	/// Holds only static members, so callers reach the schema through Instance and gain nothing
	/// from an instance.
	/// </summary>
	public sealed class Schema {
        /// <summary>
        /// The first access to this property runs the static constructor, so schema is already
        /// assigned when it is returned.
        /// </summary>
        public static BraveRia.ISchema Instance
        {
            get
            {
                return schema;
            }
        }

        /// <summary>
        /// With an explicit static constructor, the runtime builds the schema exactly at the first
        /// use of the type rather than at a point of its choosing, as it may with a plain field
        /// initializer.
        /// </summary>
        static Schema() {
            schema = new BraveRia.Schema.QuickerSchema(new BraveRia.Validator.ValidatorInContext(Assembly.GetExecutingAssembly(), "schema_sd.pr0"), RegisterNodes);
		}

        /// <summary>
        /// Readonly, so once the static constructor assigns it, the reference stays fixed for the
        /// life of the program.
        /// </summary>
        static private readonly BraveRia.Schema.QuickerSchema schema;

        /// <summary>
        /// Each line registers one tag with its factory; the extra spacing only lines up the
        /// columns.
        /// </summary>
        private static void RegisterNodes(BraveRia.Schema.QuickerSchema sc) {
            // Each StaticTag is read from the named type, and each CreateNode is wrapped in a
            // CreateHandler delegate that takes the parent node.
            sc.Register(Profile                 .StaticTag  , new BraveRia.CreateHandler(Profile                 .CreateNode));
            sc.Register(ControllerList          .StaticTag  , new BraveRia.CreateHandler(ControllerList          .CreateNode));
            sc.Register(Controller              .StaticTag  , new BraveRia.CreateHandler(Controller              .CreateNode));
            sc.Register(Member                  .StaticTag  , new BraveRia.CreateHandler(Member                  .CreateNode));
            sc.Register(ControlList             .StaticTag  , new BraveRia.CreateHandler(ControlList             .CreateNode));
            sc.Register(ControlSlider           .StaticTag  , new BraveRia.CreateHandler(ControlSlider           .CreateNode));
            sc.Register(ControlMiniStick        .StaticTag  , new BraveRia.CreateHandler(ControlMiniStick        .CreateNode));
            sc.Register(ControlAxis             .StaticTag  , new BraveRia.CreateHandler(ControlAxis             .CreateNode));
            sc.Register(ControlButton           .StaticTag  , new BraveRia.CreateHandler(ControlButton           .CreateNode));
            sc.Register(ControlHat              .StaticTag  , new BraveRia.CreateHandler(ControlHat              .CreateNode));
            sc.Register(ControlMousePointer     .StaticTag  , new BraveRia.CreateHandler(ControlMousePointer     .CreateNode));
            sc.Register(ControlMouseAxis        .StaticTag  , new BraveRia.CreateHandler(ControlMouseAxis        .CreateNode));
            sc.Register(Bands                   .StaticTag  , new BraveRia.CreateHandler(Bands                   .CreateNode));
            sc.Register(Mouse                   .StaticTag  , new BraveRia.CreateHandler(Mouse                   .CreateNode));
            sc.Register(MouseX                  .StaticTag  , new BraveRia.CreateHandler(MouseX                  .CreateNode));
            sc.Register(MouseY                  .StaticTag  , new BraveRia.CreateHandler(MouseY                  .CreateNode));
            sc.Register(Directional             .StaticTag  , new BraveRia.CreateHandler(Directional             .CreateNode));
            sc.Register(Band                    .StaticTag  , new BraveRia.CreateHandler(Band                    .CreateNode));
            sc.Register(ShiftList               .StaticTag  , new BraveRia.CreateHandler(ShiftList               .CreateNode));
            sc.Register(Shift                   .StaticTag  , new BraveRia.CreateHandler(Shift                   .CreateNode));
            sc.Register(ShiftCommand            .StaticTag  , new BraveRia.CreateHandler(ShiftCommand            .CreateNode));
            sc.Register(SelectionSet            .StaticTag  , new BraveRia.CreateHandler(SelectionSet            .CreateNode));
            sc.Register(ButtonCombo             .StaticTag  , new BraveRia.CreateHandler(ButtonCombo             .CreateNode));
            sc.Register(AssignmentList          .StaticTag  , new BraveRia.CreateHandler(AssignmentList          .CreateNode));
            sc.Register(CommandList             .StaticTag  , new BraveRia.CreateHandler(CommandList             .CreateNode));
            sc.Register(CommandAction           .StaticTag  , new BraveRia.CreateHandler(CommandAction           .CreateNode));
            sc.Register(CommandString           .StaticTag  , new BraveRia.CreateHandler(CommandString           .CreateNode));
            sc.Register(CommandCycle            .StaticTag  , new BraveRia.CreateHandler(CommandCycle            .CreateNode));
            sc.Register(CommandTemporal         .StaticTag  , new BraveRia.CreateHandler(CommandTemporal         .CreateNode));
            sc.Register(Cycle                   .StaticTag  , new BraveRia.CreateHandler(Cycle                   .CreateNode));
            sc.Register(Temporal                .StaticTag  , new BraveRia.CreateHandler(Temporal                .CreateNode));
            sc.Register(ActionBlock             .StaticTag  , new BraveRia.CreateHandler(ActionBlock             .CreateNode));
            sc.Register(Action                  .StaticTag  , new BraveRia.CreateHandler(Action                  .CreateNode));
            sc.Register(StringAction            .StaticTag  , new BraveRia.CreateHandler(StringAction            .CreateNode));
            sc.Register(ButtonHid               .StaticTag  , new BraveRia.CreateHandler(ButtonHid               .CreateNode));
            sc.Register(EnvelopeSensitivity     .StaticTag  , new BraveRia.CreateHandler(EnvelopeSensitivity     .CreateNode));
            sc.Register(Envelope                .StaticTag  , new BraveRia.CreateHandler(Envelope                .CreateNode));
            sc.Register(ReportAs                .StaticTag  , new BraveRia.CreateHandler(ReportAs                .CreateNode));
            sc.Register(BlastList               .StaticTag  , new BraveRia.CreateHandler(BlastList               .CreateNode));
            // Last of the forty registrations; adding a node type to this schema means adding a
            // line of the same form with that type's StaticTag and CreateNode.
            sc.Register(Blast                   .StaticTag  , new BraveRia.CreateHandler(Blast                   .CreateNode));
		}
	}
}
