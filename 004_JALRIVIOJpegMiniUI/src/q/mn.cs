namespace q
{
    /// <summary>
    /// The video's analytics data under the name that aq.gv gives it.
    /// </summary>
    public sealed class mn : GA4AggregateData
    {
    }
}
