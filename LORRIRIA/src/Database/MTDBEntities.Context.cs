/*
 * Entity Framework object context that exposes eleven entity sets, one typed ObjectSet per entity
 * type. Each set is created lazily on first read and cached in its backing field, so later reads
 * on the same context return the same set instance. The AddTo methods pass a new entity to the
 * base AddObject under its set name, which marks it as Added so that a later SaveChanges on this
 * context inserts it. Each set name string in a getter and in its AddTo method must match the
 * entity set name in the conceptual model, and a mismatch shows up only at run time.
 */
namespace LORRIRIA.Database
{
    using System.Data.Objects;
    using System.Data.EntityClient;
    
    public partial class MTDBEntities : ObjectContext
    {
        /// <summary>
        /// The backing fields start null and are filled only by their property getters. Nothing
        /// here resets them, so one context hands out a single set instance per entity type.
        /// </summary>
        private ObjectSet<Collection> _Collections;
        private ObjectSet<DatasetViewState> _DatasetViewStates;
        private ObjectSet<Report> _Reports;
        private ObjectSet<Directory> _Directories;
        private ObjectSet<Channel> _Channels;
        private ObjectSet<Dataset> _Datasets;
        private ObjectSet<RealTimePoint> _RealTimePoints;
        private ObjectSet<Annotation> _Annotations;
        private ObjectSet<Dataset_Data> _Dataset_Data;
        private ObjectSet<Report_Data> _Report_Data;
        private ObjectSet<Property> _Properties;
    
        public ObjectSet<Collection> Collections
        {
            // The ?? with assignment creates the set only while the field is null and then stores
            // it. For example, the first read of Collections calls CreateObjectSet, and the second
            // read returns the cached object.
            get { return _Collections  = _Collections  ?? CreateObjectSet<Collection>("Collections"); }
        }
        public ObjectSet<DatasetViewState> DatasetViewStates
        {
            get { return _DatasetViewStates  = _DatasetViewStates  ?? CreateObjectSet<DatasetViewState>("DatasetViewStates"); }
        }
        public ObjectSet<Report> Reports
        {
            get { return _Reports  = _Reports  ?? CreateObjectSet<Report>("Reports"); }
        }
        public ObjectSet<Directory> Directories
        {
            get { return _Directories  = _Directories  ?? CreateObjectSet<Directory>("Directories"); }
        }
        public ObjectSet<Channel> Channels
        {
            get { return _Channels  = _Channels  ?? CreateObjectSet<Channel>("Channels"); }
        }
        public ObjectSet<Dataset> Datasets
        {
            get { return _Datasets  = _Datasets  ?? CreateObjectSet<Dataset>("Datasets"); }
        }
        public ObjectSet<RealTimePoint> RealTimePoints
        {
            get { return _RealTimePoints  = _RealTimePoints  ?? CreateObjectSet<RealTimePoint>("RealTimePoints"); }
        }
        public ObjectSet<Annotation> Annotations
        {
            get { return _Annotations  = _Annotations  ?? CreateObjectSet<Annotation>("Annotations"); }
        }
        public ObjectSet<Dataset_Data> Dataset_Data
        {
            get { return _Dataset_Data  = _Dataset_Data  ?? CreateObjectSet<Dataset_Data>("Dataset_Data"); }
        }
        public ObjectSet<Report_Data> Report_Data
        {
            get { return _Report_Data  = _Report_Data  ?? CreateObjectSet<Report_Data>("Report_Data"); }
        }
        public ObjectSet<Property> Properties
        {
            get { return _Properties  = _Properties  ?? CreateObjectSet<Property>("Properties"); }
        }
    
        /// <summary>
        /// AddObject only attaches the entity to this context in the Added state. Nothing is
        /// written to the database until SaveChanges runs, and a null entity is rejected by
        /// AddObject.
        /// </summary>
        public void AddToCollections(Collection collection)
        {
            base.AddObject("Collections", collection);
        }
    
        public void AddToDatasetViewStates(DatasetViewState datasetViewState)
        {
            base.AddObject("DatasetViewStates", datasetViewState);
        }
    
        public void AddToReports(Report report)
        {
            base.AddObject("Reports", report);
        }
    
        public void AddToDirectories(Directory directory)
        {
            base.AddObject("Directories", directory);
        }
    
        public void AddToChannels(Channel channel)
        {
            base.AddObject("Channels", channel);
        }
    
        public void AddToDatasets(Dataset dataset)
        {
            base.AddObject("Datasets", dataset);
        }
    
        public void AddToRealTimePoints(RealTimePoint realTimePoint)
        {
            base.AddObject("RealTimePoints", realTimePoint);
        }
    
        public void AddToAnnotations(Annotation annotation)
        {
            base.AddObject("Annotations", annotation);
        }
    
        public void AddToDataset_Data(Dataset_Data dataset_Data)
        {
            base.AddObject("Dataset_Data", dataset_Data);
        }
    
        public void AddToReport_Data(Report_Data report_Data)
        {
            base.AddObject("Report_Data", report_Data);
        }

        /// <summary>
        /// The set name here has to equal the one used in the Properties getter, so that adding
        /// through this method and querying through the property reach the same entity set.
        /// </summary>
        public void AddToProperties(Property property) {
            base.AddObject("Properties", property);
        }
    }
}
