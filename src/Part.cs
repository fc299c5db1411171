namespace FocusAnywhere
{
    // A group of an activity's objects, as the window lists them.
    internal enum Part { Desk, Placed, Hands, Headphones, Floaties, Effects }

    // Where a prop sits on the player, as the picker groups them.
    internal enum Spot { LeftHand, RightHand, Head, SetDown, Other }
}
