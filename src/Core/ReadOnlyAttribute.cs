using UnityEngine;

namespace Core
{
    //атрибут для полей в инспекторе. поля помеченные атрибутом доступны только для чтения
    public class ReadOnlyAttribute : PropertyAttribute {}

}
