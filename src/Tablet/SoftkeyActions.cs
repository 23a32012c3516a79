namespace Lorvator.ActionPoint.Tablet
{
    /// <summary>
    /// What a key does. None stays first: the editor selects the first type by default, and a new
    /// list item starts as None.
    /// </summary>
    public enum SoftkeyActions
    {
        None,
        Normal,
        Application,
        File,
        Command,
        KeyStrokes,
        GamePadButton,
        GamePadButtonToggle,
        GamePadThumbAxisXPositive,
        GamePadThumbAxisXNegative,
        GamePadThumbAxisYPositive,
        GamePadThumbAxisYNegative,
        ListOfActions,
        LorvatorAction,
        ConvertCurrentPageToSlide
    }
}
