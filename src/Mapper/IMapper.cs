/*
 * Contract for converting one input value into one output value.
 */
namespace ReportCodBug.Mapper
{
    public interface IMapper<IN, OUT>
    {
        OUT Get(IN input);
    }
}
