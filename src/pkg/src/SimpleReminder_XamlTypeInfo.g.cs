#pragma warning disable 1591

namespace SimpleReminder.SimpleReminder_XamlTypeInfo
{
    using global::System;
    using global::System.Collections.Generic;
    using global::Microsoft.UI.Xaml;
    using global::Microsoft.UI.Xaml.Data;
    using global::Microsoft.UI.Xaml.Controls;
    using global::Microsoft.UI.Xaml.Controls.Primitives;
    using global::Microsoft.UI.Xaml.Media;
    using global::Microsoft.UI.Xaml.Media.Animation;
    using global::Microsoft.UI.Xaml.Input;
    using global::Microsoft.UI.Xaml.Markup;
    using global::Microsoft.UI.Xaml.Media.Imaging;
    using global::Microsoft.UI.Text;
    using global::Windows.UI.Xaml.Interop;
    using global::Microsoft.UI.Xaml.Documents;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2608")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal class XamlTypeInfoProvider
    {
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                {
                     return xamlType;
                }
            
                int typeIndex = LookupTypeIndexByType(type);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }
                global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType = xamlType as global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType;
                if (xamlType == null 
                    || userType != null && userType.IsReturnTypeStub && !userType.IsLocalType)
                {
                    global::Microsoft.UI.Xaml.Markup.IXamlType metadataProviderType = CheckOtherMetadataProvidersForType(type);
                    if (metadataProviderType != null && (metadataProviderType.IsConstructible || xamlType == null))
                    {
                        xamlType = metadataProviderType;
                    }
                }
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                {
                     return xamlType;
                }
                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }
                global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType = xamlType as global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType;
                if (xamlType == null 
                    || userType != null && userType.IsReturnTypeStub && !userType.IsLocalType)
                {
                    global::Microsoft.UI.Xaml.Markup.IXamlType metadataProviderType = CheckOtherMetadataProvidersForName(typeName);
                    if (metadataProviderType != null && (metadataProviderType.IsConstructible || xamlType == null))
                    {
                        xamlType = metadataProviderType;
                    }
                }
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }
        public global::Microsoft.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
            {
                return null;
            }
            
            global::Microsoft.UI.Xaml.Markup.IXamlMember member;
            lock (_xamlMembers)
            {
                if (_xamlMembers.TryGetValue(longMemberName, out member))
                {
                    return member;
                }
            
                member = CreateXamlMember(longMemberName);
                if (member != null)
                {
                    _xamlMembers.Add(longMemberName, member);
                }
            }
            return member;
        }

        string[] _typeNameTable;
        global::System.Type[] _typeTable;
        List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;

        void InitTypeTables()
        {
            _typeNameTable = new string[46];
            _typeNameTable[0] = "Microsoft.UI.Xaml.Controls.XamlControlsResources";
            _typeNameTable[1] = "Microsoft.UI.Xaml.ResourceDictionary";
            _typeNameTable[2] = "Object";
            _typeNameTable[3] = "Boolean";
            _typeNameTable[4] = "Microsoft.UI.Xaml.Media.MicaBackdrop";
            _typeNameTable[5] = "Microsoft.UI.Xaml.Media.SystemBackdrop";
            _typeNameTable[6] = "Microsoft.UI.Composition.SystemBackdrops.MicaKind";
            _typeNameTable[7] = "System.Enum";
            _typeNameTable[8] = "System.ValueType";
            _typeNameTable[9] = "Microsoft.UI.Xaml.Controls.WebView2";
            _typeNameTable[10] = "Microsoft.UI.Xaml.FrameworkElement";
            _typeNameTable[11] = "Microsoft.Web.WebView2.Core.CoreWebView2";
            _typeNameTable[12] = "Windows.UI.Color";
            _typeNameTable[13] = "System.Uri";
            _typeNameTable[14] = "SimpleReminder.MainWindow";
            _typeNameTable[15] = "Microsoft.UI.Xaml.Window";
            _typeNameTable[16] = "Microsoft.UI.Xaml.Controls.NumberBox";
            _typeNameTable[17] = "Microsoft.UI.Xaml.Controls.Control";
            _typeNameTable[18] = "Double";
            _typeNameTable[19] = "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode";
            _typeNameTable[20] = "Microsoft.UI.Xaml.DataTemplate";
            _typeNameTable[21] = "Windows.Globalization.NumberFormatting.INumberFormatter2";
            _typeNameTable[22] = "String";
            _typeNameTable[23] = "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase";
            _typeNameTable[24] = "Microsoft.UI.Xaml.Media.SolidColorBrush";
            _typeNameTable[25] = "Microsoft.UI.Xaml.TextReadingOrder";
            _typeNameTable[26] = "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode";
            _typeNameTable[27] = "SimpleReminder.NoWheelComboBox";
            _typeNameTable[28] = "Microsoft.UI.Xaml.Controls.ComboBox";
            _typeNameTable[29] = "Microsoft.UI.Xaml.Controls.ItemsControl";
            _typeNameTable[30] = "SimpleReminder.ReminderEditorDialog";
            _typeNameTable[31] = "Microsoft.UI.Xaml.Controls.UserControl";
            _typeNameTable[32] = "System.Func`2<String, System.Threading.Tasks.Task`1<Boolean>>";
            _typeNameTable[33] = "System.MulticastDelegate";
            _typeNameTable[34] = "System.Delegate";
            _typeNameTable[35] = "System.Nullable`1<System.ValueTuple`4<String, String, String, Int32>>";
            _typeNameTable[36] = "System.ValueTuple`4<String, String, String, Int32>";
            _typeNameTable[37] = "System.Collections.Generic.IReadOnlyList`1<Int32>";
            _typeNameTable[38] = "SimpleReminder.WidgetResizeGrip";
            _typeNameTable[39] = "Microsoft.UI.Xaml.Controls.Grid";
            _typeNameTable[40] = "Microsoft.UI.Xaml.Controls.Panel";
            _typeNameTable[41] = "SimpleReminder.WidgetWindow";
            _typeNameTable[42] = "Microsoft.UI.Xaml.Controls.TreeViewNode";
            _typeNameTable[43] = "Microsoft.UI.Xaml.DependencyObject";
            _typeNameTable[44] = "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>";
            _typeNameTable[45] = "Int32";

            _typeTable = new global::System.Type[46];
            _typeTable[0] = typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources);
            _typeTable[1] = typeof(global::Microsoft.UI.Xaml.ResourceDictionary);
            _typeTable[2] = typeof(global::System.Object);
            _typeTable[3] = typeof(global::System.Boolean);
            _typeTable[4] = typeof(global::Microsoft.UI.Xaml.Media.MicaBackdrop);
            _typeTable[5] = typeof(global::Microsoft.UI.Xaml.Media.SystemBackdrop);
            _typeTable[6] = typeof(global::Microsoft.UI.Composition.SystemBackdrops.MicaKind);
            _typeTable[7] = typeof(global::System.Enum);
            _typeTable[8] = typeof(global::System.ValueType);
            _typeTable[9] = typeof(global::Microsoft.UI.Xaml.Controls.WebView2);
            _typeTable[10] = typeof(global::Microsoft.UI.Xaml.FrameworkElement);
            _typeTable[11] = typeof(global::Microsoft.Web.WebView2.Core.CoreWebView2);
            _typeTable[12] = typeof(global::Windows.UI.Color);
            _typeTable[13] = typeof(global::System.Uri);
            _typeTable[14] = typeof(global::SimpleReminder.MainWindow);
            _typeTable[15] = typeof(global::Microsoft.UI.Xaml.Window);
            _typeTable[16] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBox);
            _typeTable[17] = typeof(global::Microsoft.UI.Xaml.Controls.Control);
            _typeTable[18] = typeof(global::System.Double);
            _typeTable[19] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode);
            _typeTable[20] = typeof(global::Microsoft.UI.Xaml.DataTemplate);
            _typeTable[21] = typeof(global::Windows.Globalization.NumberFormatting.INumberFormatter2);
            _typeTable[22] = typeof(global::System.String);
            _typeTable[23] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase);
            _typeTable[24] = typeof(global::Microsoft.UI.Xaml.Media.SolidColorBrush);
            _typeTable[25] = typeof(global::Microsoft.UI.Xaml.TextReadingOrder);
            _typeTable[26] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode);
            _typeTable[27] = typeof(global::SimpleReminder.NoWheelComboBox);
            _typeTable[28] = typeof(global::Microsoft.UI.Xaml.Controls.ComboBox);
            _typeTable[29] = typeof(global::Microsoft.UI.Xaml.Controls.ItemsControl);
            _typeTable[30] = typeof(global::SimpleReminder.ReminderEditorDialog);
            _typeTable[31] = typeof(global::Microsoft.UI.Xaml.Controls.UserControl);
            _typeTable[32] = typeof(global::System.Func<global::System.String, global::System.Threading.Tasks.Task<global::System.Boolean>>);
            _typeTable[33] = typeof(global::System.MulticastDelegate);
            _typeTable[34] = typeof(global::System.Delegate);
            _typeTable[35] = typeof(global::System.Nullable<global::System.ValueTuple<global::System.String, global::System.String, global::System.String, global::System.Int32>>);
            _typeTable[36] = typeof(global::System.ValueTuple<global::System.String, global::System.String, global::System.String, global::System.Int32>);
            _typeTable[37] = typeof(global::System.Collections.Generic.IReadOnlyList<global::System.Int32>);
            _typeTable[38] = typeof(global::SimpleReminder.WidgetResizeGrip);
            _typeTable[39] = typeof(global::Microsoft.UI.Xaml.Controls.Grid);
            _typeTable[40] = typeof(global::Microsoft.UI.Xaml.Controls.Panel);
            _typeTable[41] = typeof(global::SimpleReminder.WidgetWindow);
            _typeTable[42] = typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode);
            _typeTable[43] = typeof(global::Microsoft.UI.Xaml.DependencyObject);
            _typeTable[44] = typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>);
            _typeTable[45] = typeof(global::System.Int32);
        }

        int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if(string.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                if(type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }


        object Activate_0_XamlControlsResources() { return new global::Microsoft.UI.Xaml.Controls.XamlControlsResources(); }
        object Activate_4_MicaBackdrop() { return new global::Microsoft.UI.Xaml.Media.MicaBackdrop(); }
        object Activate_9_WebView2() { return new global::Microsoft.UI.Xaml.Controls.WebView2(); }
        object Activate_14_MainWindow() { return new global::SimpleReminder.MainWindow(); }
        object Activate_16_NumberBox() { return new global::Microsoft.UI.Xaml.Controls.NumberBox(); }
        object Activate_27_NoWheelComboBox() { return new global::SimpleReminder.NoWheelComboBox(); }
        object Activate_30_ReminderEditorDialog() { return new global::SimpleReminder.ReminderEditorDialog(); }
        object Activate_38_WidgetResizeGrip() { return new global::SimpleReminder.WidgetResizeGrip(); }
        object Activate_41_WidgetWindow() { return new global::SimpleReminder.WidgetWindow(); }
        object Activate_42_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }
        void StaticInitializer_0_XamlControlsResources()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle);
        }
        void StaticInitializer_4_MicaBackdrop()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Media.MicaBackdrop).TypeHandle);
        }
        void StaticInitializer_6_MicaKind()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Composition.SystemBackdrops.MicaKind).TypeHandle);
        }
        void StaticInitializer_7_Enum()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle);
        }
        void StaticInitializer_8_ValueType()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle);
        }
        void StaticInitializer_9_WebView2()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.WebView2).TypeHandle);
        }
        void StaticInitializer_11_CoreWebView2()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Web.WebView2.Core.CoreWebView2).TypeHandle);
        }
        void StaticInitializer_12_Color()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Windows.UI.Color).TypeHandle);
        }
        void StaticInitializer_13_Uri()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Uri).TypeHandle);
        }
        void StaticInitializer_14_MainWindow()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SimpleReminder.MainWindow).TypeHandle);
        }
        void StaticInitializer_16_NumberBox()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBox).TypeHandle);
        }
        void StaticInitializer_19_NumberBoxSpinButtonPlacementMode()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode).TypeHandle);
        }
        void StaticInitializer_21_INumberFormatter2()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Windows.Globalization.NumberFormatting.INumberFormatter2).TypeHandle);
        }
        void StaticInitializer_26_NumberBoxValidationMode()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode).TypeHandle);
        }
        void StaticInitializer_27_NoWheelComboBox()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SimpleReminder.NoWheelComboBox).TypeHandle);
        }
        void StaticInitializer_30_ReminderEditorDialog()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SimpleReminder.ReminderEditorDialog).TypeHandle);
        }
        void StaticInitializer_32_Func()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Func<global::System.String, global::System.Threading.Tasks.Task<global::System.Boolean>>).TypeHandle);
        }
        void StaticInitializer_33_MulticastDelegate()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.MulticastDelegate).TypeHandle);
        }
        void StaticInitializer_34_Delegate()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Delegate).TypeHandle);
        }
        void StaticInitializer_35_Nullable()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Nullable<global::System.ValueTuple<global::System.String, global::System.String, global::System.String, global::System.Int32>>).TypeHandle);
        }
        void StaticInitializer_36_ValueTuple()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueTuple<global::System.String, global::System.String, global::System.String, global::System.Int32>).TypeHandle);
        }
        void StaticInitializer_37_IReadOnlyList()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IReadOnlyList<global::System.Int32>).TypeHandle);
        }
        void StaticInitializer_38_WidgetResizeGrip()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SimpleReminder.WidgetResizeGrip).TypeHandle);
        }
        void StaticInitializer_41_WidgetWindow()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SimpleReminder.WidgetWindow).TypeHandle);
        }
        void StaticInitializer_42_TreeViewNode()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode).TypeHandle);
        }
        void StaticInitializer_44_IList()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>).TypeHandle);
        }
        void MapAdd_0_XamlControlsResources(object instance, object key, object item)
        {
            global::System.Collections.Generic.IDictionary<object, object> collection = (global::System.Collections.Generic.IDictionary<object, object>)instance;
            object item0 = key;
            object item1 = item;
            collection.Add(item0, item1);
        }
        void VectorAdd_44_IList(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode> collection = (global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode>)instance;
            global::Microsoft.UI.Xaml.Controls.TreeViewNode item0 = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)item;
            collection.Add(item0);
        }
        global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];

            switch (typeIndex)
            {
            case 0:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType0;
                    userType0 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
                    userType0.Activator = Activate_0_XamlControlsResources;
                    userType0.StaticInitializer = StaticInitializer_0_XamlControlsResources;
                    userType0.DictionaryAdd = MapAdd_0_XamlControlsResources;
                    userType0.AddMemberName("UseCompactResources");
                    xamlType = userType0;
                }
                break;
            case 1:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 2:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 3:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 4:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType1;
                    userType1 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Media.SystemBackdrop"));
                    userType1.Activator = Activate_4_MicaBackdrop;
                    userType1.StaticInitializer = StaticInitializer_4_MicaBackdrop;
                    userType1.AddMemberName("Kind");
                    xamlType = userType1;
                }
                break;
            case 5:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 6:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType6;
                    userType6 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType6.StaticInitializer = StaticInitializer_6_MicaKind;
                    userType6.AddEnumValue(	"Base",	global::Microsoft.UI.Composition.SystemBackdrops.MicaKind.Base);
                    userType6.AddEnumValue(	"BaseAlt",	global::Microsoft.UI.Composition.SystemBackdrops.MicaKind.BaseAlt);
                    xamlType = userType6;
                }
                break;
            case 7:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.StaticInitializer = StaticInitializer_7_Enum;
                    xamlType = userType;
                }
                break;
            case 8:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.StaticInitializer = StaticInitializer_8_ValueType;
                    xamlType = userType;
                }
                break;
            case 9:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType9;
                    userType9 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    userType9.Activator = Activate_9_WebView2;
                    userType9.StaticInitializer = StaticInitializer_9_WebView2;
                    userType9.AddMemberName("CanGoBack");
                    userType9.AddMemberName("CanGoForward");
                    userType9.AddMemberName("CoreWebView2");
                    userType9.AddMemberName("DefaultBackgroundColor");
                    userType9.AddMemberName("Source");
                    xamlType = userType9;
                }
                break;
            case 10:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 11:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.StaticInitializer = StaticInitializer_11_CoreWebView2;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 12:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.StaticInitializer = StaticInitializer_12_Color;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 13:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.StaticInitializer = StaticInitializer_13_Uri;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 14:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userType.Activator = Activate_14_MainWindow;
                    userType.StaticInitializer = StaticInitializer_14_MainWindow;
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;
            case 15:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 16:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType16;
                    userType16 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType16.Activator = Activate_16_NumberBox;
                    userType16.StaticInitializer = StaticInitializer_16_NumberBox;
                    userType16.AddMemberName("Value");
                    userType16.AddMemberName("Minimum");
                    userType16.AddMemberName("SpinButtonPlacementMode");
                    userType16.AddMemberName("SmallChange");
                    userType16.AddMemberName("AcceptsExpression");
                    userType16.AddMemberName("Description");
                    userType16.AddMemberName("Header");
                    userType16.AddMemberName("HeaderTemplate");
                    userType16.AddMemberName("IsWrapEnabled");
                    userType16.AddMemberName("LargeChange");
                    userType16.AddMemberName("Maximum");
                    userType16.AddMemberName("NumberFormatter");
                    userType16.AddMemberName("PlaceholderText");
                    userType16.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
                    userType16.AddMemberName("SelectionFlyout");
                    userType16.AddMemberName("SelectionHighlightColor");
                    userType16.AddMemberName("Text");
                    userType16.AddMemberName("TextReadingOrder");
                    userType16.AddMemberName("ValidationMode");
                    xamlType = userType16;
                }
                break;
            case 17:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 18:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 19:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.StaticInitializer = StaticInitializer_19_NumberBoxSpinButtonPlacementMode;
                    userType.AddEnumValue(	"Hidden",	global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden);
                    userType.AddEnumValue(	"Compact",	global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact);
                    userType.AddEnumValue(	"Inline",	global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline);
                    xamlType = userType;
                }
                break;
            case 20:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 21:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, null);
                    userType.StaticInitializer = StaticInitializer_21_INumberFormatter2;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 22:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 23:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 24:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 25:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 26:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.StaticInitializer = StaticInitializer_26_NumberBoxValidationMode;
                    userType.AddEnumValue(	"InvalidInputOverwritten",	global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten);
                    userType.AddEnumValue(	"Disabled",	global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled);
                    xamlType = userType;
                }
                break;
            case 27:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType27;
                    userType27 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ComboBox"));
                    userType27.Activator = Activate_27_NoWheelComboBox;
                    userType27.StaticInitializer = StaticInitializer_27_NoWheelComboBox;
                    userType27.SetIsLocalType();
                    xamlType = userType27;
                }
                break;
            case 28:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 29:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 30:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType30;
                    userType30 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType30.Activator = Activate_30_ReminderEditorDialog;
                    userType30.StaticInitializer = StaticInitializer_30_ReminderEditorDialog;
                    userType30.AddMemberName("DeleteCloudAnniversaryTypeAsync");
                    userType30.AddMemberName("SelectedAnniversaryTypeId");
                    userType30.AddMemberName("IsCustomAnniversary");
                    userType30.AddMemberName("SelectedCustomAnniversary");
                    userType30.AddMemberName("SelectedPreReminderMinutes");
                    userType30.SetIsLocalType();
                    xamlType = userType30;
                }
                break;
            case 31:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 32:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.StaticInitializer = StaticInitializer_32_Func;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 33:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Delegate"));
                    userType.StaticInitializer = StaticInitializer_33_MulticastDelegate;
                    xamlType = userType;
                }
                break;
            case 34:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.StaticInitializer = StaticInitializer_34_Delegate;
                    xamlType = userType;
                }
                break;
            case 35:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("System.ValueTuple`4<String, String, String, Int32>"));
                    userType.BoxInstance = userType.BoxType<global::System.ValueTuple<global::System.String, global::System.String, global::System.String, global::System.Int32>>;
                    userType.StaticInitializer = StaticInitializer_35_Nullable;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 36:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.StaticInitializer = StaticInitializer_36_ValueTuple;
                    xamlType = userType;
                }
                break;
            case 37:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, null);
                    userType.StaticInitializer = StaticInitializer_37_IReadOnlyList;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 38:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType38;
                    userType38 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Grid"));
                    userType38.Activator = Activate_38_WidgetResizeGrip;
                    userType38.StaticInitializer = StaticInitializer_38_WidgetResizeGrip;
                    userType38.SetIsLocalType();
                    xamlType = userType38;
                }
                break;
            case 39:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 40:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 41:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType41;
                    userType41 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userType41.Activator = Activate_41_WidgetWindow;
                    userType41.StaticInitializer = StaticInitializer_41_WidgetWindow;
                    userType41.SetIsLocalType();
                    xamlType = userType41;
                }
                break;
            case 42:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType42;
                    userType42 = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType42.Activator = Activate_42_TreeViewNode;
                    userType42.StaticInitializer = StaticInitializer_42_TreeViewNode;
                    userType42.AddMemberName("Children");
                    userType42.AddMemberName("Content");
                    userType42.AddMemberName("Depth");
                    userType42.AddMemberName("HasChildren");
                    userType42.AddMemberName("HasUnrealizedChildren");
                    userType42.AddMemberName("IsExpanded");
                    userType42.AddMemberName("Parent");
                    userType42.SetIsBindable();
                    xamlType = userType42;
                }
                break;
            case 43:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            case 44:
                {
                    global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType userType;
                    userType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType(this, typeName, type, null);
                    userType.StaticInitializer = StaticInitializer_44_IList;
                    userType.CollectionAdd = VectorAdd_44_IList;
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            case 45:
                {
                    xamlType = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                }
                break;
            }
            return xamlType;
        }

        object get_0_XamlControlsResources_UseCompactResources(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
            return that.UseCompactResources;
        }
        void set_0_XamlControlsResources_UseCompactResources(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance;
            that.UseCompactResources = (global::System.Boolean)Value;
        }
        object get_1_MicaBackdrop_Kind(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Media.MicaBackdrop)instance;
            return that.Kind;
        }
        void set_1_MicaBackdrop_Kind(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Media.MicaBackdrop)instance;
            that.Kind = (global::Microsoft.UI.Composition.SystemBackdrops.MicaKind)Value;
        }
        object get_2_WebView2_CanGoBack(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            return that.CanGoBack;
        }
        void set_2_WebView2_CanGoBack(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            that.CanGoBack = (global::System.Boolean)Value;
        }
        object get_3_WebView2_CanGoForward(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            return that.CanGoForward;
        }
        void set_3_WebView2_CanGoForward(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            that.CanGoForward = (global::System.Boolean)Value;
        }
        object get_4_WebView2_CoreWebView2(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            return that.CoreWebView2;
        }
        object get_5_WebView2_DefaultBackgroundColor(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            return that.DefaultBackgroundColor;
        }
        void set_5_WebView2_DefaultBackgroundColor(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            that.DefaultBackgroundColor = (global::Windows.UI.Color)Value;
        }
        object get_6_WebView2_Source(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            return that.Source;
        }
        void set_6_WebView2_Source(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.WebView2)instance;
            that.Source = (global::System.Uri)Value;
        }
        object get_7_NumberBox_Value(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Value;
        }
        void set_7_NumberBox_Value(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Value = (global::System.Double)Value;
        }
        object get_8_NumberBox_Minimum(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Minimum;
        }
        void set_8_NumberBox_Minimum(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Minimum = (global::System.Double)Value;
        }
        object get_9_NumberBox_SpinButtonPlacementMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.SpinButtonPlacementMode;
        }
        void set_9_NumberBox_SpinButtonPlacementMode(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.SpinButtonPlacementMode = (global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode)Value;
        }
        object get_10_NumberBox_SmallChange(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.SmallChange;
        }
        void set_10_NumberBox_SmallChange(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.SmallChange = (global::System.Double)Value;
        }
        object get_11_NumberBox_AcceptsExpression(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.AcceptsExpression;
        }
        void set_11_NumberBox_AcceptsExpression(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.AcceptsExpression = (global::System.Boolean)Value;
        }
        object get_12_NumberBox_Description(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Description;
        }
        void set_12_NumberBox_Description(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Description = (global::System.Object)Value;
        }
        object get_13_NumberBox_Header(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Header;
        }
        void set_13_NumberBox_Header(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Header = (global::System.Object)Value;
        }
        object get_14_NumberBox_HeaderTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.HeaderTemplate;
        }
        void set_14_NumberBox_HeaderTemplate(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        object get_15_NumberBox_IsWrapEnabled(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.IsWrapEnabled;
        }
        void set_15_NumberBox_IsWrapEnabled(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.IsWrapEnabled = (global::System.Boolean)Value;
        }
        object get_16_NumberBox_LargeChange(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.LargeChange;
        }
        void set_16_NumberBox_LargeChange(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.LargeChange = (global::System.Double)Value;
        }
        object get_17_NumberBox_Maximum(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Maximum;
        }
        void set_17_NumberBox_Maximum(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Maximum = (global::System.Double)Value;
        }
        object get_18_NumberBox_NumberFormatter(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.NumberFormatter;
        }
        void set_18_NumberBox_NumberFormatter(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.NumberFormatter = (global::Windows.Globalization.NumberFormatting.INumberFormatter2)Value;
        }
        object get_19_NumberBox_PlaceholderText(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.PlaceholderText;
        }
        void set_19_NumberBox_PlaceholderText(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.PlaceholderText = (global::System.String)Value;
        }
        object get_20_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.PreventKeyboardDisplayOnProgrammaticFocus;
        }
        void set_20_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.PreventKeyboardDisplayOnProgrammaticFocus = (global::System.Boolean)Value;
        }
        object get_21_NumberBox_SelectionFlyout(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.SelectionFlyout;
        }
        void set_21_NumberBox_SelectionFlyout(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.SelectionFlyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
        }
        object get_22_NumberBox_SelectionHighlightColor(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.SelectionHighlightColor;
        }
        void set_22_NumberBox_SelectionHighlightColor(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.SelectionHighlightColor = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }
        object get_23_NumberBox_Text(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.Text;
        }
        void set_23_NumberBox_Text(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.Text = (global::System.String)Value;
        }
        object get_24_NumberBox_TextReadingOrder(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.TextReadingOrder;
        }
        void set_24_NumberBox_TextReadingOrder(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.TextReadingOrder = (global::Microsoft.UI.Xaml.TextReadingOrder)Value;
        }
        object get_25_NumberBox_ValidationMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            return that.ValidationMode;
        }
        void set_25_NumberBox_ValidationMode(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.NumberBox)instance;
            that.ValidationMode = (global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode)Value;
        }
        object get_26_ReminderEditorDialog_DeleteCloudAnniversaryTypeAsync(object instance)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            return that.DeleteCloudAnniversaryTypeAsync;
        }
        void set_26_ReminderEditorDialog_DeleteCloudAnniversaryTypeAsync(object instance, object Value)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            that.DeleteCloudAnniversaryTypeAsync = (global::System.Func<global::System.String, global::System.Threading.Tasks.Task<global::System.Boolean>>)Value;
        }
        object get_27_ReminderEditorDialog_SelectedAnniversaryTypeId(object instance)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            return that.SelectedAnniversaryTypeId;
        }
        object get_28_ReminderEditorDialog_IsCustomAnniversary(object instance)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            return that.IsCustomAnniversary;
        }
        object get_29_ReminderEditorDialog_SelectedCustomAnniversary(object instance)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            return that.SelectedCustomAnniversary;
        }
        object get_30_ReminderEditorDialog_SelectedPreReminderMinutes(object instance)
        {
            var that = (global::SimpleReminder.ReminderEditorDialog)instance;
            return that.SelectedPreReminderMinutes;
        }
        object get_31_TreeViewNode_Children(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.Children;
        }
        object get_32_TreeViewNode_Content(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.Content;
        }
        void set_32_TreeViewNode_Content(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            that.Content = (global::System.Object)Value;
        }
        object get_33_TreeViewNode_Depth(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.Depth;
        }
        object get_34_TreeViewNode_HasChildren(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.HasChildren;
        }
        object get_35_TreeViewNode_HasUnrealizedChildren(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.HasUnrealizedChildren;
        }
        void set_35_TreeViewNode_HasUnrealizedChildren(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            that.HasUnrealizedChildren = (global::System.Boolean)Value;
        }
        object get_36_TreeViewNode_IsExpanded(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.IsExpanded;
        }
        void set_36_TreeViewNode_IsExpanded(object instance, object Value)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            that.IsExpanded = (global::System.Boolean)Value;
        }
        object get_37_TreeViewNode_Parent(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance;
            return that.Parent;
        }
        global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember xamlMember = null;
            switch (longMemberName)
            {
            case "Microsoft.UI.Xaml.Controls.XamlControlsResources.UseCompactResources":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.XamlControlsResources");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "UseCompactResources", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_0_XamlControlsResources_UseCompactResources;
                    xamlMember.Setter = set_0_XamlControlsResources_UseCompactResources;
                }
                break;
            case "Microsoft.UI.Xaml.Media.MicaBackdrop.Kind":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Media.MicaBackdrop");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Kind", "Microsoft.UI.Composition.SystemBackdrops.MicaKind");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_1_MicaBackdrop_Kind;
                    xamlMember.Setter = set_1_MicaBackdrop_Kind;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.WebView2.CanGoBack":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "CanGoBack", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_2_WebView2_CanGoBack;
                    xamlMember.Setter = set_2_WebView2_CanGoBack;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.WebView2.CanGoForward":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "CanGoForward", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_3_WebView2_CanGoForward;
                    xamlMember.Setter = set_3_WebView2_CanGoForward;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.WebView2.CoreWebView2":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "CoreWebView2", "Microsoft.Web.WebView2.Core.CoreWebView2");

                    xamlMember.Getter = get_4_WebView2_CoreWebView2;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "Microsoft.UI.Xaml.Controls.WebView2.DefaultBackgroundColor":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "DefaultBackgroundColor", "Windows.UI.Color");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_5_WebView2_DefaultBackgroundColor;
                    xamlMember.Setter = set_5_WebView2_DefaultBackgroundColor;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.WebView2.Source":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.WebView2");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Source", "System.Uri");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_6_WebView2_Source;
                    xamlMember.Setter = set_6_WebView2_Source;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Value":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Value", "Double");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_7_NumberBox_Value;
                    xamlMember.Setter = set_7_NumberBox_Value;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Minimum", "Double");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_8_NumberBox_Minimum;
                    xamlMember.Setter = set_8_NumberBox_Minimum;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_9_NumberBox_SpinButtonPlacementMode;
                    xamlMember.Setter = set_9_NumberBox_SpinButtonPlacementMode;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SmallChange", "Double");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_10_NumberBox_SmallChange;
                    xamlMember.Setter = set_10_NumberBox_SmallChange;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "AcceptsExpression", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_11_NumberBox_AcceptsExpression;
                    xamlMember.Setter = set_11_NumberBox_AcceptsExpression;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Description":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Description", "Object");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_12_NumberBox_Description;
                    xamlMember.Setter = set_12_NumberBox_Description;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Header":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_13_NumberBox_Header;
                    xamlMember.Setter = set_13_NumberBox_Header;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_14_NumberBox_HeaderTemplate;
                    xamlMember.Setter = set_14_NumberBox_HeaderTemplate;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "IsWrapEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_15_NumberBox_IsWrapEnabled;
                    xamlMember.Setter = set_15_NumberBox_IsWrapEnabled;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "LargeChange", "Double");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_16_NumberBox_LargeChange;
                    xamlMember.Setter = set_16_NumberBox_LargeChange;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Maximum", "Double");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_17_NumberBox_Maximum;
                    xamlMember.Setter = set_17_NumberBox_Maximum;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_18_NumberBox_NumberFormatter;
                    xamlMember.Setter = set_18_NumberBox_NumberFormatter;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "PlaceholderText", "String");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_19_NumberBox_PlaceholderText;
                    xamlMember.Setter = set_19_NumberBox_PlaceholderText;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_20_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    xamlMember.Setter = set_20_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SelectionFlyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_21_NumberBox_SelectionFlyout;
                    xamlMember.Setter = set_21_NumberBox_SelectionFlyout;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SelectionHighlightColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_22_NumberBox_SelectionHighlightColor;
                    xamlMember.Setter = set_22_NumberBox_SelectionHighlightColor;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Text":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_23_NumberBox_Text;
                    xamlMember.Setter = set_23_NumberBox_Text;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "TextReadingOrder", "Microsoft.UI.Xaml.TextReadingOrder");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_24_NumberBox_TextReadingOrder;
                    xamlMember.Setter = set_24_NumberBox_TextReadingOrder;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_25_NumberBox_ValidationMode;
                    xamlMember.Setter = set_25_NumberBox_ValidationMode;
                }
                break;
            case "SimpleReminder.ReminderEditorDialog.DeleteCloudAnniversaryTypeAsync":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("SimpleReminder.ReminderEditorDialog");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "DeleteCloudAnniversaryTypeAsync", "System.Func`2<String, System.Threading.Tasks.Task`1<Boolean>>");

                    xamlMember.Getter = get_26_ReminderEditorDialog_DeleteCloudAnniversaryTypeAsync;
                    xamlMember.Setter = set_26_ReminderEditorDialog_DeleteCloudAnniversaryTypeAsync;
                }
                break;
            case "SimpleReminder.ReminderEditorDialog.SelectedAnniversaryTypeId":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("SimpleReminder.ReminderEditorDialog");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SelectedAnniversaryTypeId", "String");

                    xamlMember.Getter = get_27_ReminderEditorDialog_SelectedAnniversaryTypeId;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "SimpleReminder.ReminderEditorDialog.IsCustomAnniversary":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("SimpleReminder.ReminderEditorDialog");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "IsCustomAnniversary", "Boolean");

                    xamlMember.Getter = get_28_ReminderEditorDialog_IsCustomAnniversary;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "SimpleReminder.ReminderEditorDialog.SelectedCustomAnniversary":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("SimpleReminder.ReminderEditorDialog");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SelectedCustomAnniversary", "System.Nullable`1<System.ValueTuple`4<String, String, String, Int32>>");

                    xamlMember.Getter = get_29_ReminderEditorDialog_SelectedCustomAnniversary;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "SimpleReminder.ReminderEditorDialog.SelectedPreReminderMinutes":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("SimpleReminder.ReminderEditorDialog");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "SelectedPreReminderMinutes", "System.Collections.Generic.IReadOnlyList`1<Int32>");

                    xamlMember.Getter = get_30_ReminderEditorDialog_SelectedPreReminderMinutes;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");

                    xamlMember.Getter = get_31_TreeViewNode_Children;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_32_TreeViewNode_Content;
                    xamlMember.Setter = set_32_TreeViewNode_Content;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Depth", "Int32");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_33_TreeViewNode_Depth;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "HasChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_34_TreeViewNode_HasChildren;
                    xamlMember.SetIsReadOnly();
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "HasUnrealizedChildren", "Boolean");

                    xamlMember.Getter = get_35_TreeViewNode_HasUnrealizedChildren;
                    xamlMember.Setter = set_35_TreeViewNode_HasUnrealizedChildren;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();

                    xamlMember.Getter = get_36_TreeViewNode_IsExpanded;
                    xamlMember.Setter = set_36_TreeViewNode_IsExpanded;
                }
                break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                {
                    _ = (global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::SimpleReminder.SimpleReminder_XamlTypeInfo.XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");

                    xamlMember.Getter = get_37_TreeViewNode_Parent;
                    xamlMember.SetIsReadOnly();
                }
                break;
            }
            return xamlMember;
        }
        private global::System.Collections.Generic.Dictionary<string, global::Microsoft.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByName = new global::System.Collections.Generic.Dictionary<string, global::Microsoft.UI.Xaml.Markup.IXamlType>();
        private global::System.Collections.Generic.Dictionary<global::System.Type, global::Microsoft.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByType = new global::System.Collections.Generic.Dictionary<global::System.Type, global::Microsoft.UI.Xaml.Markup.IXamlType>();

        private global::System.Collections.Generic.Dictionary<string, global::Microsoft.UI.Xaml.Markup.IXamlMember> _xamlMembers = new global::System.Collections.Generic.Dictionary<string, global::Microsoft.UI.Xaml.Markup.IXamlMember>();


        List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders
        {
            get
            {
                if (_otherProviders == null)
                {
                    _otherProviders = new List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>();
                    global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider p;
                    p = new global::Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
                    _otherProviders.Add(p);

                }
                return _otherProviders;
            }
        }

        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType returnTypeStub = null;
            foreach(global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider p in OtherProviders)
            {
                xamlType = p.GetXamlType(typeName);
                if (xamlType != null)
                {
                    if (xamlType.IsConstructible)
                    {
                        return xamlType;
                    }
                    returnTypeStub = xamlType;
                }
            }
            return returnTypeStub;
        }

        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType returnTypeStub = null;
            foreach (global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider p in OtherProviders)
            {
                xamlType = p.GetXamlType(type);
                if (xamlType != null)
                {
                    if (xamlType.IsConstructible)
                    {
                        return xamlType;
                    }
                    returnTypeStub = xamlType;
                }
            }
            return returnTypeStub;
        }

    }
}
#pragma warning restore 1591
