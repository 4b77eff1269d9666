using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace App.Diagram {
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
    internal class Messages {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Messages() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                object obj = resourceMan;
                if (obj == null) {
                    ResourceManager created = new ResourceManager("App.Diagram.Messages", typeof(Messages).Assembly);
                    ResourceManager resourceManager = created;
                    resourceMan = created;
                    obj = resourceManager;
                }
                return (ResourceManager)obj;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AlignNodesToTheLeft => ResourceManager.GetString("AlignNodesToTheLeft", resourceCulture);

        internal static string AlignNodesToTheTop => ResourceManager.GetString("AlignNodesToTheTop", resourceCulture);

        internal static string ChangeComponentNodeModelProperties => ResourceManager.GetString("ChangeComponentNodeModelProperties", resourceCulture);

        internal static string ChangeGroupParameters => ResourceManager.GetString("ChangeGroupParameters", resourceCulture);

        internal static string ChangeLink => ResourceManager.GetString("ChangeLink", resourceCulture);

        internal static string ChangeNodeName => ResourceManager.GetString("ChangeNodeName", resourceCulture);

        internal static string ChangeNodeType => ResourceManager.GetString("ChangeNodeType", resourceCulture);

        internal static string CopyGraphObjects => ResourceManager.GetString("CopyGraphObjects", resourceCulture);

        internal static string CopyGroup => ResourceManager.GetString("CopyGroup", resourceCulture);

        internal static string CopyGroups => ResourceManager.GetString("CopyGroups", resourceCulture);

        internal static string CopyNode => ResourceManager.GetString("CopyNode", resourceCulture);

        internal static string CopyNodes => ResourceManager.GetString("CopyNodes", resourceCulture);

        internal static string CreateComponentNodeModel => ResourceManager.GetString("CreateComponentNodeModel", resourceCulture);

        internal static string CreateGroup => ResourceManager.GetString("CreateGroup", resourceCulture);

        internal static string CreateLink => ResourceManager.GetString("CreateLink", resourceCulture);

        internal static string CreateLinks => ResourceManager.GetString("CreateLinks", resourceCulture);

        internal static string CreateNode => ResourceManager.GetString("CreateNode", resourceCulture);

        internal static string DeleteComponentNodeModel => ResourceManager.GetString("DeleteComponentNodeModel", resourceCulture);

        internal static string DeleteComponentNodeModels => ResourceManager.GetString("DeleteComponentNodeModels", resourceCulture);

        internal static string DeleteGraphObjects => ResourceManager.GetString("DeleteGraphObjects", resourceCulture);

        internal static string DeleteGroup => ResourceManager.GetString("DeleteGroup", resourceCulture);

        internal static string DeleteGroups => ResourceManager.GetString("DeleteGroups", resourceCulture);

        internal static string DeleteLink => ResourceManager.GetString("DeleteLink", resourceCulture);

        internal static string DeleteLinks => ResourceManager.GetString("DeleteLinks", resourceCulture);

        internal static string DeleteNode => ResourceManager.GetString("DeleteNode", resourceCulture);

        internal static string DeleteNodes => ResourceManager.GetString("DeleteNodes", resourceCulture);

        internal static string MoveGraphObjects => ResourceManager.GetString("MoveGraphObjects", resourceCulture);

        internal static string MoveGroup => ResourceManager.GetString("MoveGroup", resourceCulture);

        internal static string MoveNode => ResourceManager.GetString("MoveNode", resourceCulture);

        internal static string NodeNotSupported => ResourceManager.GetString("NodeNotSupported", resourceCulture);

        internal static string PastedGroupName => ResourceManager.GetString("PastedGroupName", resourceCulture);

        internal static string ReplaceByComponentInstance => ResourceManager.GetString("ReplaceByComponentInstance", resourceCulture);

        internal static string ResizeGroup => ResourceManager.GetString("ResizeGroup", resourceCulture);

        internal static string SpaceNodesHorizontally => ResourceManager.GetString("SpaceNodesHorizontally", resourceCulture);

        internal static string SpaceNodesVertically => ResourceManager.GetString("SpaceNodesVertically", resourceCulture);

        internal static string UseNewerVersion => ResourceManager.GetString("UseNewerVersion", resourceCulture);
    }
}
