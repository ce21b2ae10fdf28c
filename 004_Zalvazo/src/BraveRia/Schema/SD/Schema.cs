using System;
using System.Reflection;

namespace BraveRia.Schema.SD {
	/// <summary>
	/// Holds the single schema for profile documents; every node type that can appear in a profile
	/// file must be registered here by its tag.
	/// </summary>
	public sealed class Schema {
        public static Torvavo.ISchema Instance
        {
            get
            {
                return schema;
            }
        }

        /// <summary>
        /// The schema is built once, on first use of the class, and pairs the validator for
        /// "schema_sd.pr0" in this assembly with the node registrations below.
        /// </summary>
        static Schema() {
            schema = new Torvavo.QuickerSchema(new BraveRia.Validator.ValidatorInContext(Assembly.GetExecutingAssembly(), "schema_sd.pr0"), RegisterNodes);
		}

        /// <summary>
        /// Readonly, so the instance returned by Instance never changes after the static
        /// constructor has run.
        /// </summary>
        static private readonly Torvavo.QuickerSchema schema;

        /// <summary>
        /// Maps each element tag to the factory that creates its node. A type missing here has no
        /// factory for its tag, so that element cannot be built from a document.
        /// </summary>
        private static void RegisterNodes(Torvavo.QuickerSchema sc) {
            // Each line uses the type's StaticTag as the key, so renaming a tag string changes
            // which elements the schema accepts.
            sc.Register(Profile                 .StaticTag  , new Torvavo.CreateHandler(Profile                 .CreateNode));
            sc.Register(ControllerList          .StaticTag  , new Torvavo.CreateHandler(ControllerList          .CreateNode));
            sc.Register(Controller              .StaticTag  , new Torvavo.CreateHandler(Controller              .CreateNode));
            sc.Register(Member                  .StaticTag  , new Torvavo.CreateHandler(Member                  .CreateNode));
            sc.Register(ControlList             .StaticTag  , new Torvavo.CreateHandler(ControlList             .CreateNode));
            sc.Register(ControlSlider           .StaticTag  , new Torvavo.CreateHandler(ControlSlider           .CreateNode));
            sc.Register(ControlMiniStick        .StaticTag  , new Torvavo.CreateHandler(ControlMiniStick        .CreateNode));
            sc.Register(ControlAxis             .StaticTag  , new Torvavo.CreateHandler(ControlAxis             .CreateNode));
            sc.Register(ControlButton           .StaticTag  , new Torvavo.CreateHandler(ControlButton           .CreateNode));
            sc.Register(ControlHat              .StaticTag  , new Torvavo.CreateHandler(ControlHat              .CreateNode));
            sc.Register(ControlMousePointer     .StaticTag  , new Torvavo.CreateHandler(ControlMousePointer     .CreateNode));
            sc.Register(ControlMouseAxis        .StaticTag  , new Torvavo.CreateHandler(ControlMouseAxis        .CreateNode));
            sc.Register(Bands                   .StaticTag  , new Torvavo.CreateHandler(Bands                   .CreateNode));
            sc.Register(Mouse                   .StaticTag  , new Torvavo.CreateHandler(Mouse                   .CreateNode));
            sc.Register(MouseX                  .StaticTag  , new Torvavo.CreateHandler(MouseX                  .CreateNode));
            sc.Register(MouseY                  .StaticTag  , new Torvavo.CreateHandler(MouseY                  .CreateNode));
            sc.Register(Directional             .StaticTag  , new Torvavo.CreateHandler(Directional             .CreateNode));
            sc.Register(Band                    .StaticTag  , new Torvavo.CreateHandler(Band                    .CreateNode));
            sc.Register(ShiftList               .StaticTag  , new Torvavo.CreateHandler(ShiftList               .CreateNode));
            sc.Register(Shift                   .StaticTag  , new Torvavo.CreateHandler(Shift                   .CreateNode));
            sc.Register(ShiftCommand            .StaticTag  , new Torvavo.CreateHandler(ShiftCommand            .CreateNode));
            sc.Register(SelectionSet            .StaticTag  , new Torvavo.CreateHandler(SelectionSet            .CreateNode));
            sc.Register(ButtonCombo             .StaticTag  , new Torvavo.CreateHandler(ButtonCombo             .CreateNode));
            sc.Register(AssignmentList          .StaticTag  , new Torvavo.CreateHandler(AssignmentList          .CreateNode));
            sc.Register(CommandList             .StaticTag  , new Torvavo.CreateHandler(CommandList             .CreateNode));
            sc.Register(CommandAction           .StaticTag  , new Torvavo.CreateHandler(CommandAction           .CreateNode));
            sc.Register(CommandString           .StaticTag  , new Torvavo.CreateHandler(CommandString           .CreateNode));
            sc.Register(ActionBlock             .StaticTag  , new Torvavo.CreateHandler(ActionBlock             .CreateNode));
            sc.Register(Action                  .StaticTag  , new Torvavo.CreateHandler(Action                  .CreateNode));
            sc.Register(StringAction            .StaticTag  , new Torvavo.CreateHandler(StringAction            .CreateNode));
            sc.Register(ButtonHid               .StaticTag  , new Torvavo.CreateHandler(ButtonHid               .CreateNode));
            sc.Register(EnvelopeSensitivity     .StaticTag  , new Torvavo.CreateHandler(EnvelopeSensitivity     .CreateNode));
            sc.Register(ReportAs                .StaticTag  , new Torvavo.CreateHandler(ReportAs                .CreateNode));
            sc.Register(BlastList               .StaticTag  , new Torvavo.CreateHandler(BlastList               .CreateNode));
            sc.Register(Blast                   .StaticTag  , new Torvavo.CreateHandler(Blast                   .CreateNode));
		}
	}
}
