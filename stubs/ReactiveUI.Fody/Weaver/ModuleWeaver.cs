// Stand-in for the weaver of ReactiveUI.Fody: at build time it rewrites the setter of each
// [Reactive] auto-property of an IReactiveObject (ReactiveObject) into
// `this.RaiseAndSetIfChanged(ref backingField, value, nameof(Property))`, so the property raises
// property-changing/changed through ReactiveUI whenever its value changes.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    const string ReactiveAttributeName = "ReactiveUI.Fody.Helpers.ReactiveAttribute";
    const string ReactiveObjectInterfaceName = "ReactiveUI.IReactiveObject";

    MethodReference raiseAndSetIfChanged;

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }

    /// <summary>
    /// Only [Reactive] properties are woven here; ReactiveUI.Fody's weaver also weaves
    /// [ObservableAsProperty] and [ReactiveDependency] properties.
    /// </summary>
    public override void Execute()
    {
        foreach (var type in ModuleDefinition.GetTypes().ToList())
        {
            foreach (var property in type.Properties)
            {
                if (property.CustomAttributes.Any(a => a.AttributeType.FullName == ReactiveAttributeName))
                {
                    Weave(type, property);
                }
            }
        }
    }

    void Weave(TypeDefinition type, PropertyDefinition property)
    {
        var name = type.FullName + "." + property.Name;
        if (!IsReactiveObject(type))
        {
            WriteError($"[Reactive] {name}: the class does not implement {ReactiveObjectInterfaceName}.");
            return;
        }

        var field = type.Fields.FirstOrDefault(f => f.Name == "<" + property.Name + ">k__BackingField");
        var setter = property.SetMethod;
        if (field == null || field.IsStatic || setter == null)
        {
            WriteError($"[Reactive] {name}: only instance auto-properties with a setter can be reactive.");
            return;
        }

        // An init-only setter's backing field is readonly; its setter now takes the field's address.
        field.IsInitOnly = false;

        TypeReference self = type;
        FieldReference backingField = field;
        if (type.HasGenericParameters)
        {
            var instance = new GenericInstanceType(type);
            foreach (var parameter in type.GenericParameters)
            {
                instance.GenericArguments.Add(parameter);
            }
            self = instance;
            backingField = new FieldReference(field.Name, field.FieldType, instance);
        }

        var call = new GenericInstanceMethod(RaiseAndSetIfChanged());
        call.GenericArguments.Add(self);
        call.GenericArguments.Add(field.FieldType);

        var body = setter.Body;
        body.Instructions.Clear();
        body.Variables.Clear();
        body.ExceptionHandlers.Clear();
        setter.DebugInformation.SequencePoints.Clear();
        var il = body.GetILProcessor();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldflda, backingField);
        il.Emit(OpCodes.Ldarg_1);
        il.Emit(OpCodes.Ldstr, property.Name);
        il.Emit(OpCodes.Call, call);
        il.Emit(OpCodes.Pop);
        il.Emit(OpCodes.Ret);
        WriteDebug($"[Reactive] {name} woven.");
    }

    MethodReference RaiseAndSetIfChanged()
    {
        if (raiseAndSetIfChanged == null)
        {
            var extensions = FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions");
            var method = extensions.Methods.Single(m => m.Name == "RaiseAndSetIfChanged"
                && m.GenericParameters.Count == 2 && m.Parameters.Count == 4);
            raiseAndSetIfChanged = ModuleDefinition.ImportReference(method);
        }
        return raiseAndSetIfChanged;
    }

    static bool IsReactiveObject(TypeDefinition type)
    {
        for (var current = type; current != null; current = current.BaseType?.Resolve())
        {
            if (current.Interfaces.Any(i => ImplementsReactiveObject(i.InterfaceType)))
            {
                return true;
            }
        }
        return false;
    }

    static bool ImplementsReactiveObject(TypeReference interfaceType)
    {
        if (interfaceType.FullName == ReactiveObjectInterfaceName)
        {
            return true;
        }
        var definition = interfaceType.Resolve();
        return definition != null && definition.Interfaces.Any(i => ImplementsReactiveObject(i.InterfaceType));
    }
}
