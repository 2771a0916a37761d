namespace GoogleMobileAds.Api
{
    // Describes the initialization status and latency of an individual mediation adapter.
    public class AdapterStatus
    {
        internal AdapterStatus(AdapterState state, string description, int latency)
        {
            InitializationState = state;
            Description = description;
            Latency = latency;
        }

        // Gets the mediation adapter’s initialization state.
        public AdapterState InitializationState { get; private set; }

        // Gets a description of the mediation adapter’s initialization status.
        public string Description { get; private set; }

        // Gets the latency of the mediation adapter’s latest initialization attempt in milliseconds.
        public int Latency { get; private set; }
    }
}
