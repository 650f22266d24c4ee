/*
 * Pairs a model object with a deletion flag; the constructor sets both, and either can be
 * reassigned afterwards.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ModelWrapper<TModel> where TModel : class
    {
        public ModelWrapper(TModel model, bool isDeleted) 
        {
            Model = model;
            IsDeleted = isDeleted;
        }
        public TModel Model { get; set; }

        public bool IsDeleted { get; set; }
    }
}
