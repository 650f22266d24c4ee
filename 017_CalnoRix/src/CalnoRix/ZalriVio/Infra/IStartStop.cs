namespace CalnoRix.ZalriVio.Infra
{
    public interface IStartStop
    {
        void Start();

        void Stop();
    }
}
