namespace SyviTec.Model.EventsSystem.EventArgs
{
    public delegate void DataExtractionProgressChangedDelegate(object sender, DataExtractionProgressChangedEventArgs e);
}
