/*
 * Lists control kinds numbered explicitly 1 to 4, so the default 0 names no member; only Checkbox
 * carries CopyTo.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    public enum ControlType
    {
        [CopyTo("SetKycConfigMessage")] Checkbox = 1,
        Label = 2,
        CheckboxWithTopLine = 3,
        RadioButtonWithGroup = 4
    }
}
