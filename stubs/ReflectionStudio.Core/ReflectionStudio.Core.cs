// Stand-in for ReflectionStudio.Core, the framework of the host application that loads the
// documents; it can't be had here. Plain: only the members the documents call, just enough for them
// to run.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(ex);
        }
    }
}

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType { Info, Success }

    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public void RaiseStatus(string message, StatusEventType type)
        {
            Console.WriteLine(message);
        }
    }
}

namespace ReflectionStudio.Core.Database
{
    public class INTEXDataSet : DataSet
    {
        public INTEXDataSet()
        {
            Tables.Add("ABPOS");
        }

        public DataTable ABPOS
        {
            get { return Tables["ABPOS"]; }
        }
    }
}

namespace ReflectionStudio.Classes
{
    public class LongOperation : IDisposable
    {
        public LongOperation(object owner, string message)
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace ReflectionStudio.Components.Controls
{
    public class BindingView
    {
        public static readonly BindingView Instance = new BindingView();

        public object PropertyContext { get; set; }
    }
}

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}
