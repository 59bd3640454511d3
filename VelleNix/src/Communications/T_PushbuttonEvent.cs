namespace VelleNix.Communications
{
    /// <summary>
    /// Represents the method that will handle the InputDataEvent in the OctPro DLL.
    /// </summary>
    /// <param name="sender">The object that fired the event.</param>
    /// <param name="e">Information about the state of the pushbutton.</param>
    internal delegate void PushbuttonEvent(object sender, PushbuttonEventArgs e);
}
