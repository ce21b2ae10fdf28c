using System;
using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// Joins each shift state's controls to the controller's controls (their templates) by Hid,
    /// in the controller's order, so every column holds the same rows.
    /// </summary>
    internal static class ShiftLinks
    {
        /// <summary>
        /// The controller's controls are numbered in order; the controls inside a group take the
        /// group's number.
        /// </summary>
        public static void LinkTemplates(ControlList controlList)
        {
            controlList.Controls.Clear();
            foreach (Base child in controlList)
            {
                NodeControl template = child as NodeControl;
                if (template == null)
                    continue;
                NumberTemplate(template, controlList.Controls.Count);
                controlList.Controls.Add(template);
            }
        }

        private static void NumberTemplate(NodeControl template, int index)
        {
            template.Index = index;
            foreach (Base child in template)
            {
                NodeControl inner = child as NodeControl;
                if (inner != null)
                    NumberTemplate(inner, index);
            }
        }

        /// <summary>
        /// A control the shift lacks is made from its template, falling back, saved only once
        /// something is programmed on it.
        /// </summary>
        public static void LinkShift(Shift shift, ControlList controlList)
        {
            AssignmentList assignments = shift.FindChild(AssignmentList.StaticTag) as AssignmentList;
            if (assignments == null)
            {
                assignments = AssignmentList.CreateNode(shift);
                assignments.Save = true;
            }
            shift.Controls.Clear();
            foreach (NodeControl template in controlList.Controls)
            {
                NodeControl control = FindControl(assignments, template);
                if (control == null)
                {
                    control = template.CloneEnsureSave(assignments) as NodeControl;
                    control.Name = null;
                    ControlProgrammable programmable = control as ControlProgrammable;
                    if (programmable != null)
                        programmable.RoleType = PersistRole.EnumRoleType.RoleFallback;
                }
                LinkControl(control, template);
                shift.Controls.Add(control);
            }
        }

        private static NodeControl FindControl(Base parent, NodeControl template)
        {
            foreach (Base child in parent)
            {
                NodeControl control = child as NodeControl;
                if (control != null && control.Hid == template.Hid && control.GetType() == template.GetType())
                    return control;
            }
            return null;
        }

        private static void LinkControl(NodeControl control, NodeControl template)
        {
            control.Template = template;
            foreach (Base child in control)
            {
                NodeControl inner = child as NodeControl;
                if (inner == null)
                    continue;
                NodeControl innerTemplate = FindControl(template, inner);
                if (innerTemplate != null)
                    LinkControl(inner, innerTemplate);
            }
        }

        /// <summary>
        /// The unnamed shift state the "create shift state" column edits.
        /// </summary>
        public static Shift NewShift(ControlList controlList)
        {
            Shift shift = Shift.CreateNode(null);
            shift.Save = true;
            shift.Guid = Guid.NewGuid();
            shift.Fallback = shift.Guid;
            LinkShift(shift, controlList);
            return shift;
        }
    }
}
