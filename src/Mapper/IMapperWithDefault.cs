/*
 * Adds to IMapper a lookup that falls back to a caller-given value.
 */
namespace ReportCodBug.Mapper
{
    public interface IMapperWithDefault<IN, OUT> : IMapper<IN, OUT>
    {
        OUT GetOrDefault(IN input, OUT default_);
    }
}
